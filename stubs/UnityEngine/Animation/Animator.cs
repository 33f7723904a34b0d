// Stand-in for Unity's Animator and RuntimeAnimatorController (engine not available here): settings held, nothing animates.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
	}

	public class RuntimeAnimatorController : Object { }
}
