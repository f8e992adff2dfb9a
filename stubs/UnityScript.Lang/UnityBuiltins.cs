// Stand-in for UnityScript's runtime library (UnityScript.Lang): the script language's global functions.
namespace UnityScript.Lang
{
	public static class UnityBuiltins
	{
		public static float parseFloat(int value) { return value; }
	}
}
