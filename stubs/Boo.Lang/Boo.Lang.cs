// Stand-in for Boo.Lang (Unity's Boo/UnityScript runtime): the callable interface the scripts call.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
