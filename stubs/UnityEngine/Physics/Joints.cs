// Stand-in for Unity's 2D joints (engine not available here): the plain 2D step welds the bodies they join.
namespace UnityEngine
{
	public struct JointAngleLimits2D
	{
		public float min { get; set; }
		public float max { get; set; }
	}

	[RequireComponent(typeof(Rigidbody2D))]
	public class Joint2D : Behaviour
	{
		// The connected body's pose in this body's frame, taken at the joint's first step.
		internal bool posed, broken;
		internal Vector2 relPos;
		internal float relAng, refAng;

		public Rigidbody2D connectedBody { get; set; }
		public float breakForce { get; set; } = float.PositiveInfinity;
		public float breakTorque { get; set; } = float.PositiveInfinity;
		public bool enableCollision { get; set; }
	}

	public sealed class FixedJoint2D : Joint2D { }

	public sealed class HingeJoint2D : Joint2D
	{
		public bool useLimits { get; set; }
		public JointAngleLimits2D limits { get; set; } = new JointAngleLimits2D { min = 0f, max = 359f };
	}
}
