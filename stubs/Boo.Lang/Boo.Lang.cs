// Stand-in for Boo.Lang (Unity's Boo/UnityScript runtime): the callable interface and the runtime operators the scripts call.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Boo's ==: null equals only null, else Equals.</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null) return lhs == null && rhs == null;
			return lhs.Equals(rhs);
		}
		public static bool op_Equality(object lhs, object rhs) { return EqualityOperator(lhs, rhs); }
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }
	}
}
