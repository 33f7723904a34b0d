// Stand-in for Unity's social platform user interface, as the sign-in stand-in needs it.
namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
	}
}
