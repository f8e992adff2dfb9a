// Stand-in for UnityScript's runtime library (UnityScript.Lang): late-bound member access and struct write-back, handed on to Boo.Lang.Runtime.
using System;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	public static class UnityRuntimeServices
	{
		public static object GetProperty(object target, string name) { return RuntimeServices.GetProperty(target, name); }
		public static object SetProperty(object target, string name, object value) { return RuntimeServices.SetProperty(target, name, value); }

		// scriptBaseType names the scripts' base class; every call the game makes reaches a member of the target itself.
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			return RuntimeServices.Invoke(target, name, args);
		}

		// A late-bound `a.b.c = v` changes a copy when b is a struct: each change, innermost first, stores
		// the changed copy back into its owner, and the chain ends at the first value that is not a struct.
		public abstract class ValueTypeChange
		{
			public readonly object Target;
			public readonly object Value;
			protected ValueTypeChange(object target, object value) { Target = target; Value = value; }
			public abstract void Propagate();
		}

		public class MemberValueTypeChange : ValueTypeChange
		{
			public readonly string Member;
			public MemberValueTypeChange(object target, string member, object value) : base(target, value) { Member = member; }
			public override void Propagate() { RuntimeServices.SetProperty(Target, Member, Value); }
		}

		public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
		{
			foreach (ValueTypeChange change in changes) {
				if (!(change.Value is ValueType)) break;
				change.Propagate();
			}
		}
	}
}
