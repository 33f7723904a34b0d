// Stand-in for Unity's Rigidbody2D (engine not available here): the body state the plain 2D step moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	[System.Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }
	public enum ForceMode2D { Force, Impulse }

	public sealed class Rigidbody2D : Component
	{
		float massValue = 1f;
		internal Vector2 force, movePos;
		internal float torque, moveRot;
		internal bool moving, rotating;

		public RigidbodyType2D bodyType { get; set; }
		public bool useAutoMass { get; set; }
		public float mass { get { return Mass(Colliders()); } set { massValue = Mathf.Max(value, 0.0001f); } }
		public float gravityScale { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public RigidbodyConstraints2D constraints { get; set; }
		public bool simulated { get; set; } = true;
		/// <summary>
		/// Setting position or rotation moves the transform at once, unlike Unity, which moves the
		/// body and updates the transform only after the next physics step.
		/// </summary>
		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation { get { return transform.eulerAngles.z; } set { Vector3 e = transform.eulerAngles; transform.rotation = Quaternion.Euler(e.x, e.y, value); } }
		public Vector2 worldCenterOfMass { get { return Physics2D.CentreOf(Colliders(), position); } }
		public Vector2 centerOfMass { get { return Physics2D.Rotate(worldCenterOfMass - position, -rotation); } }

		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
		}
		public void AddForceAtPosition(Vector2 f, Vector2 at, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce(f, mode);
			AddTorque(Physics2D.Cross(at - worldCenterOfMass, f), mode);
		}
		public void AddTorque(float t, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse) { List<Collider2D> cols = Colliders(); angularVelocity += t / Physics2D.InertiaOf(Mass(cols), cols) * Mathf.Rad2Deg; }
			else torque += t;
		}
		public void MovePosition(Vector2 p) { moving = true; movePos = p; }
		public void MoveRotation(float angle) { rotating = true; moveRot = angle; }

		internal float Mass(List<Collider2D> cols)
		{
			if (!useAutoMass) return massValue;
			float m = 0f;
			foreach (Collider2D c in cols) m += c.density * c.Area();
			return m > 0f ? m : massValue;
		}
		internal List<Collider2D> Colliders()
		{
			var l = new List<Collider2D>();
			foreach (Collider2D c in GetComponentsInChildren<Collider2D>()) if (c.enabled && c.attachedRigidbody == this) l.Add(c);
			return l;
		}
	}
}
