// Stand-in for UnityScript.Lang (Unity's UnityScript runtime): the array length extension the scripts call.
namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(System.Array a) { return a.Length; }
	}
}
