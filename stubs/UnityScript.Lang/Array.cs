// Stand-in for UnityScript's runtime library (UnityScript.Lang): the script language's growable Array.
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public Array() { }
		public Array(params object[] items) { InnerList.AddRange(items); }

		// Writing past the end grows the array, the gap filled with null.
		public object this[int index]
		{
			get { return InnerList[index]; }
			set { if (index >= InnerList.Count) length = index + 1; InnerList[index] = value; }
		}

		public int length
		{
			get { return InnerList.Count; }
			set
			{
				if (value < InnerList.Count) InnerList.RemoveRange(value, InnerList.Count - value);
				while (InnerList.Count < value) InnerList.Add(null);
			}
		}

		public void Add(object value) { InnerList.Add(value); }
		public int Push(object value) { InnerList.Add(value); return InnerList.Count; }

		public object Shift()
		{
			object first = InnerList[0];
			InnerList.RemoveAt(0);
			return first;
		}
	}
}
