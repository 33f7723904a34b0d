// Stand-in for Unity's Physics2D and Collision2D (engine not available here): a plain 2D step of welded body groups, contacts by world bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collision2D
	{
		internal Collision2D(Collider2D c, Rigidbody2D r, Vector2 rv) { collider = c; rigidbody = r; relativeVelocity = rv; }
		public Collider2D collider { get; }
		public Rigidbody2D rigidbody { get; }
		public Vector2 relativeVelocity { get; }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
	}

	public static partial class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		sealed class B { public Rigidbody2D rb; public G g; public List<Collider2D> cols = new List<Collider2D>(); public Vector2 p, p0, lc, v, J; public Vector3 e; public float a, a0, aw, m, i; public int depth; }
		sealed class L { public Joint2D j; public B a, b; }
		sealed class G { public List<B> bs = new List<B>(); public List<L> ls = new List<L>(); public bool dyn; public RigidbodyConstraints2D k; public float m, w; public Vector2 v, v0, com, push, imp; }
		sealed class E { public Collider2D c; public Bounds b; public B s; }
		sealed class P { public Collider2D a, b; public Rigidbody2D ra, rb; public bool trig; public Vector2 va, vb; }
		const float Offset = 0.01f;
		static Dictionary<(int, int), P> contacts = new Dictionary<(int, int), P>();

		internal static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }
		internal static Vector2 Rotate(Vector2 v, float deg)
		{
			float c = Mathf.Cos(deg * Mathf.Deg2Rad), s = Mathf.Sin(deg * Mathf.Deg2Rad);
			return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
		}
		internal static Vector2 CentreOf(List<Collider2D> cols, Vector2 fallback)
		{
			float w = 0f; Vector2 c = Vector2.zero;
			foreach (Collider2D col in cols) { float k = Mathf.Max(col.density * col.Area(), 1e-4f); c += col.Centre() * k; w += k; }
			return w > 0f ? c / w : fallback;
		}
		internal static float InertiaOf(float m, List<Collider2D> cols)
		{
			if (cols.Count == 0) return m / 6f;
			Bounds b = cols[0].bounds;
			foreach (Collider2D c in cols) b.Encapsulate(c.bounds);
			// Inertia comes from the box around all colliders, m(w²+h²)/12, unlike Unity, which
			// uses each shape's own inertia. A circle of radius 1 and mass 1 gets 8/12 ≈ 0.67
			// here, against 0.5 in Unity.
			return Mathf.Max(m * (b.size.x * b.size.x + b.size.y * b.size.y) / 12f, 1e-5f);
		}

		static partial void StepWorld(float dt)
		{
			var bodies = new Dictionary<Rigidbody2D, B>(ReferenceEqualityComparer.Instance);
			var es = new List<E>();
			var joints = new List<Joint2D>();
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (go.isAsset || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c.destroyed) continue;
					else if (c is Rigidbody2D rb && rb.simulated) bodies[rb] = new B { rb = rb, depth = Depth(go.transform) };
					else if (c is Collider2D col && col.enabled) es.Add(new E { c = col });
					else if (c is Joint2D j && j.enabled && !j.broken) joints.Add(j);
			}
			es.RemoveAll(x =>
			{
				Rigidbody2D rb = x.c.attachedRigidbody;
				if (rb == null) return false;
				if (!bodies.TryGetValue(rb, out x.s)) return true;
				x.s.cols.Add(x.c);
				return false;
			});
			foreach (B s in bodies.Values)
			{
				Transform t = s.rb.transform;
				s.e = t.eulerAngles; s.p = s.p0 = t.position; s.a = s.a0 = s.aw = s.e.z; s.v = s.rb.velocity;
				s.m = s.rb.Mass(s.cols); s.i = InertiaOf(s.m, s.cols);
				s.lc = Rotate(CentreOf(s.cols, s.p) - s.p, -s.a);
			}
			var links = new List<L>();
			foreach (Joint2D j in joints)
			{
				if (j.connectedBody == null || !bodies.TryGetValue(j.GetComponent<Rigidbody2D>(), out B a) || !bodies.TryGetValue(j.connectedBody, out B b) || a == b) continue;
				if (!j.posed) { j.posed = true; j.relPos = Rotate(b.p - a.p, -a.a); j.relAng = j.refAng = b.a - a.a; }
				links.Add(new L { j = j, a = a, b = b });
			}

			// Groups of welded bodies move as one.
			var groups = new List<G>();
			foreach (B s in bodies.Values)
			{
				if (s.g != null) continue;
				var g = new G();
				groups.Add(g);
				var stack = new Stack<B>();
				s.g = g; stack.Push(s);
				while (stack.Count > 0)
				{
					B x = stack.Pop();
					g.bs.Add(x);
					foreach (L l in links)
					{
						if (l.a != x && l.b != x) continue;
						B y = l.a == x ? l.b : l.a;
						if (y.g == null) { y.g = g; stack.Push(y); }
					}
				}
				g.ls = links.FindAll(l => l.a.g == g);
				g.dyn = g.bs.TrueForAll(x => x.rb.bodyType == RigidbodyType2D.Dynamic);
			}
			foreach (G g in groups)
			{
				B root = g.bs.Find(x => x.rb.moving || x.rb.rotating) ?? g.bs.Find(x => x.rb.bodyType != RigidbodyType2D.Dynamic) ?? g.bs[0];
				Rigidbody2D r = root.rb;
				if (g.dyn) Integrate(g, dt);
				else if (r.bodyType == RigidbodyType2D.Kinematic) { root.p += r.velocity * dt; root.a += r.angularVelocity * dt; }
				if (r.bodyType != RigidbodyType2D.Static)
				{
					if (r.moving) root.p = r.movePos;
					if (r.rotating) root.a += Mathf.DeltaAngle(root.a, r.moveRot);
				}
				Pose(g, root);
				foreach (B x in g.bs)
				{
					x.rb.moving = x.rb.rotating = false; x.rb.force = Vector2.zero; x.rb.torque = 0f;
					if (!g.dyn) x.v = (x.p - x.p0) / dt;
				}
			}
			var order = new List<B>(bodies.Values);
			order.Sort((x, y) => x.depth.CompareTo(y.depth));
			Write(order);

			// Contacts: pairs whose world bounds overlap (sweep along x).
			foreach (E x in es) x.b = x.c.bounds;
			es.Sort((x, y) => x.b.min.x.CompareTo(y.b.min.x));
			var now = new Dictionary<(int, int), P>();
			var carried = new HashSet<(G, B)>();
			// Only boxes are tested, unlike Unity, which tests the real shapes. Two circles of
			// radius 1 centred at (0,0) and (1.5,1.5) count as touching here, since their boxes
			// overlap by 0.5 each way, though the centres are 2.12 apart and Unity would report
			// nothing.
			for (int i = 0; i < es.Count; i++)
				for (int k = i + 1; k < es.Count && es[k].b.min.x <= es[i].b.max.x + Offset; k++)
					Pair(es[i], es[k], now, carried);
			foreach (G g in groups)
			{
				if (!g.dyn) continue;
				if ((g.k & RigidbodyConstraints2D.FreezePositionX) != 0) g.push.x = g.v.x = 0f;
				if ((g.k & RigidbodyConstraints2D.FreezePositionY) != 0) g.push.y = g.v.y = 0f;
				float claimed = 0f;
				foreach (B x in g.bs) claimed += x.J.magnitude;
				foreach (B x in g.bs)
				{
					if (claimed > 0f) x.J *= g.imp.magnitude / claimed;
					Vector2 rr = x.p + Rotate(x.lc, x.a) - g.com;
					x.rb.velocity = g.v + new Vector2(-g.w * rr.y, g.w * rr.x);
					x.rb.angularVelocity = g.w * Mathf.Rad2Deg;
					x.p += g.push;
				}
			}
			Write(order);

			// Joints break when the contact impulse they pass on in this step, per second, exceeds breakForce.
			var broken = new List<Joint2D>();
			// Only contact impulses count toward breakForce, so a joint that holds a hanging body
			// against gravity alone never breaks. breakTorque matters only at zero or below,
			// whereas Unity compares the joint's reaction force and torque.
			foreach (G g in groups)
				foreach (L l in g.ls)
					if ((g.dyn ? JointImpulse(g, l) / dt : 0f) >= l.j.breakForce || l.j.breakTorque <= 0f) broken.Add(l.j);
			foreach (Joint2D j in broken)
			{
				j.broken = true;
				Object.Destroy(j);
				SendTo(j.gameObject, "OnJointBreak2D", j);
			}

			foreach (var kv in contacts)
				if (!now.TryGetValue(kv.Key, out P q) || q.trig != kv.Value.trig) Notify(kv.Value, "Exit");
			var old = contacts;
			contacts = now;
			foreach (var kv in now) Notify(kv.Value, old.TryGetValue(kv.Key, out P o) && o.trig == kv.Value.trig ? "Stay" : "Enter");
		}

		static int Depth(Transform t) { int d = 0; for (; t.parent != null; t = t.parent) d++; return d; }

		static void Integrate(G g, float dt)
		{
			float m = 0f, drag = 0f, adrag = 0f, inertia = 0f, ang = 0f, torque = 0f;
			Vector2 com = Vector2.zero, mv = Vector2.zero, f = Vector2.zero;
			RigidbodyConstraints2D k = RigidbodyConstraints2D.None;
			foreach (B x in g.bs)
			{
				m += x.m; com += (x.p + Rotate(x.lc, x.a)) * x.m; mv += x.v * x.m;
				drag += x.rb.drag * x.m; adrag += x.rb.angularDrag * x.m; k |= x.rb.constraints;
			}
			com /= m;
			Vector2 v = mv / m;
			foreach (B x in g.bs)
			{
				Vector2 r = x.p + Rotate(x.lc, x.a) - com, fx = x.rb.force + gravity * (x.rb.gravityScale * x.m);
				f += fx;
				torque += x.rb.torque + Cross(r, fx);
				inertia += x.i + x.m * r.sqrMagnitude;
				ang += x.i * x.rb.angularVelocity * Mathf.Deg2Rad + x.m * Cross(r, x.v - v);
			}
			float w = ang / inertia + torque / inertia * dt;
			v = (v + f / m * dt) * (1f / (1f + dt * drag / m));
			w *= 1f / (1f + dt * adrag / m);
			if ((k & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0f;
			if ((k & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0f;
			if ((k & RigidbodyConstraints2D.FreezeRotation) != 0) w = 0f;
			Vector2 moved = com + v * dt;
			float da = w * dt * Mathf.Rad2Deg;
			foreach (B x in g.bs) { x.p = moved + Rotate(x.p - com, da); x.a += da; }
			g.m = m; g.v = g.v0 = v; g.w = w; g.com = moved; g.k = k;
		}

		// Places the other bodies of the group from the root through the joints' kept poses (hinges within their limits).
		static void Pose(G g, B root)
		{
			var done = new HashSet<B> { root };
			var queue = new Queue<B>();
			queue.Enqueue(root);
			while (queue.Count > 0)
			{
				B s = queue.Dequeue();
				foreach (L l in g.ls)
				{
					Joint2D j = l.j;
					// A hinge keeps the angle it had at its first step, only clamped into its
					// limits, so it never swings freely as Unity's HingeJoint2D does.
					if (j is HingeJoint2D h && h.useLimits) j.relAng = j.refAng + Mathf.Clamp(Mathf.DeltaAngle(0f, j.relAng - j.refAng), h.limits.min, h.limits.max);
					if (l.a == s && done.Add(l.b)) { l.b.a = s.a + j.relAng; l.b.p = s.p + Rotate(j.relPos, s.a); queue.Enqueue(l.b); }
					else if (l.b == s && done.Add(l.a)) { l.a.a = s.a - j.relAng; l.a.p = s.p - Rotate(j.relPos, l.a.a); queue.Enqueue(l.a); }
				}
			}
		}

		static void Write(List<B> order)
		{
			foreach (B x in order)
			{
				if (x.rb.bodyType == RigidbodyType2D.Static) continue;
				Transform t = x.rb.transform;
				Vector3 p = t.position;
				if (p.x != x.p.x || p.y != x.p.y) t.position = new Vector3(x.p.x, x.p.y, p.z);
				if (x.a != x.aw) { t.rotation = Quaternion.Euler(x.e.x, x.e.y, x.a); x.aw = x.a; }
			}
		}

		static Vector2 Vel(B s, bool before = false) { return s == null ? Vector2.zero : !s.g.dyn ? s.v : before ? s.g.v0 : s.g.v; }

		static void Pair(E x, E y, Dictionary<(int, int), P> now, HashSet<(G, B)> carried)
		{
			if (x.b.min.y > y.b.max.y + Offset || y.b.min.y > x.b.max.y + Offset || x.s == y.s) return;
			if (x.c.GetInstanceID() > y.c.GetInstanceID()) { E t = x; x = y; y = t; }
			bool trig = x.c.isTrigger || y.c.isTrigger;
			G g1 = x.s?.g, g2 = y.s?.g;
			if ((x.s == null || x.s.rb.bodyType == RigidbodyType2D.Static) && (y.s == null || y.s.rb.bodyType == RigidbodyType2D.Static)) return;
			// Bodies in one welded group never push each other apart. Only a joint with
			// enableCollision joining the two directly lets them report a contact, so in a chain
			// A–B–C, A and C never collide, whereas Unity lets bodies that share no joint collide.
			if (g1 != null && g1 == g2 && !g1.ls.Exists(l => l.j.enableCollision && (l.a == x.s && l.b == y.s || l.a == y.s && l.b == x.s))) return;
			if (!trig && !(g1 != null && g1.dyn) && !(g2 != null && g2.dyn)) return;
			var p = new P { a = x.c, b = y.c, ra = x.s?.rb, rb = y.s?.rb, trig = trig, va = Vel(x.s), vb = Vel(y.s) };
			now[(x.c.GetInstanceID(), y.c.GetInstanceID())] = p;
			if (!trig && g1 != g2) Resolve(x, y, carried);
		}

		// Pushes dynamic groups apart along the shorter overlap axis and takes away their approach speed.
		static void Resolve(E x, E y, HashSet<(G, B)> carried)
		{
			G g1 = x.s?.g, g2 = y.s?.g;
			float i1 = g1 != null && g1.dyn ? 1f / g1.m : 0f, i2 = g2 != null && g2.dyn ? 1f / g2.m : 0f, inv = i1 + i2;
			Vector2 o = Overlap(x.b, y.b, Vector2.zero);
			// The normal is always along x or y, so a body on a tilted collider is pushed straight
			// up or sideways, unlike Unity, whose contact normal follows the surfaces.
			Vector2 n = o.x < o.y ? new Vector2(x.b.center.x < y.b.center.x ? -1f : 1f, 0f) : new Vector2(0f, x.b.center.y < y.b.center.y ? -1f : 1f);
			o = Overlap(x.b, y.b, (i1 > 0f ? g1.push : Vector2.zero) - (i2 > 0f ? g2.push : Vector2.zero));
			if (o.x > 0f && o.y > 0f)
			{
				float depth = n.x != 0f ? o.x : o.y;
				if (i1 > 0f) g1.push += n * (depth * i1 / inv);
				if (i2 > 0f) g2.push -= n * (depth * i2 / inv);
			}
			Vector2 v1 = Vel(x.s), v2 = Vel(y.s);
			if (i2 == 0f && y.s != null && n.y > 0.5f) { v2 = n * Vector2.Dot(v2, n); Carry(g1, y.s, n, carried); }
			if (i1 == 0f && x.s != null && n.y < -0.5f) { v1 = n * Vector2.Dot(v1, n); Carry(g2, x.s, -n, carried); }
			PhysicsMaterial2D m1 = x.c.sharedMaterial, m2 = y.c.sharedMaterial;
			float e = Mathf.Max(m1 != null ? m1.bounciness : 0f, m2 != null ? m2.bounciness : 0f);
			// Each contact claims the impulse it would take alone from the speeds before any contact; the joints share it by these claims.
			float claim = -(1f + e) * Vector2.Dot(Vel(x.s, true) - Vel(y.s, true), n) / inv;
			if (claim > 0f) { if (i1 > 0f) x.s.J += n * claim; if (i2 > 0f) y.s.J -= n * claim; }
			Vector2 rel = v1 - v2;
			float vn = Vector2.Dot(rel, n);
			if (vn >= 0f) return;
			float mu = Mathf.Sqrt((m1 != null ? m1.friction : 0.4f) * (m2 != null ? m2.friction : 0.4f));
			float jn = -(1f + e) * vn / inv;
			Vector2 vt = rel - n * vn;
			Vector2 imp = n * jn - (vt.sqrMagnitude > 1e-12f ? vt.normalized * Mathf.Min(vt.magnitude / inv, mu * jn) : Vector2.zero);
			// Contact impulses change only the group's linear velocity and never g.w, so a box
			// landing on one corner does not start to tip as it would in Unity.
			if (i1 > 0f) { g1.v += imp * i1; g1.imp += imp; }
			if (i2 > 0f) { g2.v -= imp * i2; g2.imp -= imp; }
		}

		static Vector2 Overlap(Bounds a, Bounds b, Vector2 shift)
		{
			Vector2 lo = (Vector2)a.min + shift, hi = (Vector2)a.max + shift;
			return new Vector2(Mathf.Min(hi.x, b.max.x) - Mathf.Max(lo.x, b.min.x), Mathf.Min(hi.y, b.max.y) - Mathf.Max(lo.y, b.min.y));
		}

		// A group resting on a kinematic body goes along with the body's move in this step.
		static void Carry(G g, B k, Vector2 n, HashSet<(G, B)> carried)
		{
			if (!carried.Add((g, k))) return;
			Vector2 d = k.p + Rotate(g.com - k.p0, k.a - k.a0) - g.com;
			g.push += d - n * Vector2.Dot(d, n);
		}

		// The impulse one side of the joint passes to the other when the contacts push the sides differently.
		static float JointImpulse(G g, L joint)
		{
			var side = new HashSet<B> { joint.a };
			var stack = new Stack<B>();
			stack.Push(joint.a);
			while (stack.Count > 0)
			{
				B s = stack.Pop();
				foreach (L l in g.ls)
					if (l != joint && (l.a == s || l.b == s) && side.Add(l.a == s ? l.b : l.a)) stack.Push(l.a == s ? l.b : l.a);
			}
			if (side.Contains(joint.b)) return 0f;
			float m1 = 0f; Vector2 j1 = Vector2.zero, jt = Vector2.zero;
			foreach (B s in g.bs) { jt += s.J; if (side.Contains(s)) { m1 += s.m; j1 += s.J; } }
			return ((g.m - m1) * j1 - m1 * (jt - j1)).magnitude / g.m;
		}

		static void Notify(P p, string kind)
		{
			if (p.trig)
			{
				To(p.a, p.ra, "OnTrigger" + kind + "2D", p.b);
				To(p.b, p.rb, "OnTrigger" + kind + "2D", p.a);
			}
			else
			{
				To(p.a, p.ra, "OnCollision" + kind + "2D", new Collision2D(p.b, p.rb, p.vb - p.va));
				To(p.b, p.rb, "OnCollision" + kind + "2D", new Collision2D(p.a, p.ra, p.va - p.vb));
			}
		}

		// Messages go to the collider's object and to its body's object (compound bodies).
		static void To(Collider2D c, Rigidbody2D r, string message, object arg)
		{
			SendTo(c.gameObject, message, arg);
			if (!ReferenceEquals(r, null) && r.gameObject != c.gameObject) SendTo(r.gameObject, message, arg);
		}

		static void SendTo(GameObject go, string message, object arg)
		{
			if (go.isAsset || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Messages.Send(c, message, arg);
		}
	}
}
