// Stands in for the engine's physics, in a plain form: every collider is a box in world space
// (its bounds: the box around the shape as the transform turns it). CharacterController.Move
// first pushes its box out of any solid collider it overlaps, along the shortest way, then
// sweeps that box against solid colliders (up, then sideways with sliding, then down), stops at
// them, keeps isGrounded from the last Move and calls OnControllerColliderHit with the point and
// the face normal. Each frame, before Update, the engine calls Physics.Step(dt): non-kinematic
// Rigidbodies move by velocity and gravity and stop at solid colliders (OnCollisionEnter), then
// triggers overlapping a CharacterController or a Rigidbody's collider send OnTriggerEnter/Exit
// to both sides. Raycast and OverlapSphere test the boxes with a layer mask (triggers included).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		static int sCount;
		internal readonly int mId = ++sCount;

		public Collider() { Physics.sColliders.Add(this); }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalExtents { get { return new Vector3(0.5f, 0.5f, 0.5f); } }

		// The world box around the local box as the transform scales and turns it.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale, e = LocalExtents;
				e = new Vector3(Math.Abs(e.x * s.x), Math.Abs(e.y * s.y), Math.Abs(e.z * s.z));
				Quaternion r = t.rotation;
				Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
				Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
					Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(t.TransformPoint(LocalCenter), ext * 2f);
			}
		}

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody b = t.GetComponent<Rigidbody>();
					if (b != null)
						return b;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents { get { return size * 0.5f; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents { get { return new Vector3(radius, radius, radius); } }
	}

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float height { get; set; }
		public float radius { get; set; }
		public bool isGrounded { get; private set; }

		public CharacterController()
		{
			height = 2f;
			radius = 0.5f;
		}
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents { get { return new Vector3(radius, Math.Max(height * 0.5f, radius), radius); } }

		public CollisionFlags Move(Vector3 motion)
		{
			Physics.Depenetrate(this);
			Bounds b = bounds;
			Vector3 start = b.center;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			CollisionFlags flags = CollisionFlags.None;
			if (motion.y > 0)
				flags |= Physics.Slide(this, ref b, new Vector3(0, motion.y, 0), hits, 1);
			flags |= Physics.Slide(this, ref b, new Vector3(motion.x, 0, motion.z), hits, 3);
			if (motion.y <= 0)
			{
				// The way down reaches a little further, so standing on a floor stays grounded.
				Bounds probe = b;
				int count = hits.Count;
				CollisionFlags down = Physics.Slide(this, ref probe, new Vector3(0, motion.y - Physics.Skin * 2f, 0), hits, 1);
				if (down != CollisionFlags.None)
				{
					b = probe;
					flags |= down;
				}
				else
				{
					hits.RemoveRange(count, hits.Count - count);
					b.center += new Vector3(0, motion.y, 0);
				}
			}
			transform.position += b.center - start;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (ControllerColliderHit hit in hits)
				if (!mDestroyed && gameObject.mLive && hit.mCollider != null)
					gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;

		// Forces act over one frame on a body of mass 1, as ForceMode.Force does.
		public void AddForce(Vector3 force) { velocity += force * Time.deltaTime; }
		public void AddTorque(Vector3 torque) { angularVelocity += torque * Time.deltaTime; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	public class ControllerColliderHit
	{
		internal Collider mCollider;
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public GameObject gameObject { get { return mCollider.gameObject; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		internal const float Skin = 0.001f;
		internal static List<Collider> sColliders = new List<Collider>();
		static HashSet<KeyValuePair<Collider, Collider>> sTouching = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<KeyValuePair<Collider, Collider>> sContacts = new HashSet<KeyValuePair<Collider, Collider>>();
		static readonly Vector3 sGravity = new Vector3(0, -9.81f, 0);

		internal static void Reset()
		{
			sColliders.Clear();
			sTouching.Clear();
			sContacts.Clear();
		}

		static bool Live(Collider c) { return !c.mDestroyed && c.enabled && c.gameObject.mLive; }

		static float Axis(Vector3 v, int a) { return a == 0 ? v.x : a == 1 ? v.y : v.z; }

		static Vector3 Unit(int a, float sign)
		{
			return new Vector3(a == 0 ? sign : 0, a == 1 ? sign : 0, a == 2 ? sign : 0);
		}

		// Colliders of the mover's own object or below it do not stop it.
		static bool Own(Collider mover, Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t == mover.transform)
					return true;
			return false;
		}

		// What stops the mover: live solid colliders other than its own.
		static bool Stops(Collider mover, Collider c)
		{
			return c != mover && !c.isTrigger && Live(c) && !Own(mover, c);
		}

		// When the box b moving by d first touches the solid box o: the part of d done, and the
		// axis it comes in along. Boxes already deep in each other do not stop the move (a
		// controller is pushed out first, by Depenetrate).
		static bool Sweep(Bounds b, Vector3 d, Bounds o, out float time, out int axis)
		{
			time = 0;
			axis = -1;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			bool inside = true;
			for (int a = 0; a < 3; a++)
			{
				float lo = Axis(o.min, a) - Axis(b.extents, a), hi = Axis(o.max, a) + Axis(b.extents, a);
				float c = Axis(b.center, a), v = Axis(d, a);
				inside &= c > lo + Skin && c < hi - Skin;
				if (v == 0)
				{
					if (c <= lo + Skin || c >= hi - Skin)
						return false;
					continue;
				}
				float t1 = (lo - c) / v, t2 = (hi - c) / v;
				if (t1 > t2)
				{
					float s = t1;
					t1 = t2;
					t2 = s;
				}
				if (t1 > enter)
				{
					enter = t1;
					axis = a;
				}
				exit = Math.Min(exit, t2);
			}
			if (inside || axis < 0 || enter > exit || enter > 1f || exit <= 0f)
				return false;
			time = Math.Max(0f, enter);
			return true;
		}

		// Pushes the mover out of each solid collider it overlaps along the axis of least
		// penetration, as the engine's controller does before it moves.
		internal static void Depenetrate(Collider mover)
		{
			foreach (Collider c in sColliders)
			{
				if (!Stops(mover, c))
					continue;
				Bounds b = mover.bounds, o = c.bounds;
				if (!Overlap(b, o))
					continue;
				int axis = 0;
				float push = float.PositiveInfinity;
				for (int a = 0; a < 3; a++)
				{
					float plus = Axis(o.max, a) - Axis(b.min, a), minus = Axis(o.min, a) - Axis(b.max, a);
					float d = plus < -minus ? plus : minus;
					if (Math.Abs(d) < Math.Abs(push))
					{
						push = d;
						axis = a;
					}
				}
				mover.transform.position += Unit(axis, push);
			}
		}

		// Moves b by d against the solid colliders, sliding along what it meets, at most steps
		// times; records the hits and answers which sides met something.
		internal static CollisionFlags Slide(Collider mover, ref Bounds b, Vector3 d, List<ControllerColliderHit> hits, int steps)
		{
			CollisionFlags flags = CollisionFlags.None;
			for (int step = 0; step < steps && d.sqrMagnitude > 0; step++)
			{
				Collider first = null;
				float best = 2f;
				int bestAxis = -1;
				foreach (Collider c in sColliders)
				{
					float time;
					int axis;
					if (!Stops(mover, c))
						continue;
					if (Sweep(b, d, c.bounds, out time, out axis) && time < best)
					{
						best = time;
						bestAxis = axis;
						first = c;
					}
				}
				if (first == null)
				{
					b.center += d;
					break;
				}
				float length = d.magnitude, sign = -Math.Sign(Axis(d, bestAxis));
				b.center += d * Math.Max(0f, best - Skin / length);
				Vector3 normal = Unit(bestAxis, sign);
				if (hits != null)
				{
					Bounds o = first.bounds;
					Vector3 point = new Vector3(Mathf.Clamp(b.center.x, o.min.x, o.max.x),
						Mathf.Clamp(b.center.y, o.min.y, o.max.y), Mathf.Clamp(b.center.z, o.min.z, o.max.z));
					hits.Add(new ControllerColliderHit { mCollider = first, point = point, normal = normal });
				}
				flags |= normal.y > 0.5f ? CollisionFlags.Below : normal.y < -0.5f ? CollisionFlags.Above : CollisionFlags.Sides;
				// What is left of the move goes on along the face.
				d = d * (1f - best);
				if (bestAxis == 0) d.x = 0;
				else if (bestAxis == 1) d.y = 0;
				else d.z = 0;
			}
			return flags;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++)
				if (Axis(a.max, i) <= Axis(b.min, i) || Axis(b.max, i) <= Axis(a.min, i))
					return false;
			return true;
		}

		static void Send(Collider to, string message, object arg)
		{
			if (!to.mDestroyed && to.gameObject.mLive)
				to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Step(float dt)
		{
			sColliders.RemoveAll(c => c.mDestroyed);
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
				if (!body.isKinematic)
					MoveBody(body, dt);
			Triggers();
		}

		// A falling body stops at the first solid collider in its way and loses its speed into it.
		static void MoveBody(Rigidbody body, float dt)
		{
			body.velocity += sGravity * dt;
			Vector3 d = body.velocity * dt;
			Collider own = body.GetComponent<Collider>();
			if (own != null && (!Live(own) || own.isTrigger))
				own = null;
			if (own == null)
			{
				body.transform.position += d;
			}
			else
			{
				Bounds b = own.bounds;
				Vector3 start = b.center;
				List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
				Slide(own, ref b, d, hits, 3);
				body.transform.position += b.center - start;
				foreach (ControllerColliderHit hit in hits)
				{
					float into = Vector3.Dot(body.velocity, hit.normal);
					if (into < 0)
						body.velocity -= hit.normal * into;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(own, hit.mCollider);
					if (sContacts.Add(pair))
					{
						Send(own, "OnCollisionEnter", new Collision { collider = hit.mCollider });
						Send(hit.mCollider, "OnCollisionEnter", new Collision { collider = own });
					}
				}
				sContacts.RemoveWhere(p => p.Key == own && !Touches(own, p.Value));
			}
			if (body.angularVelocity.sqrMagnitude > 0)
				body.transform.rotation = Quaternion.Euler(body.angularVelocity * (dt * Mathf.Rad2Deg)) * body.transform.rotation;
		}

		static bool Touches(Collider a, Collider b)
		{
			if (!Live(a) || !Live(b))
				return false;
			Bounds x = a.bounds;
			x.extents += new Vector3(Skin * 2f, Skin * 2f, Skin * 2f);
			return Overlap(x, b.bounds);
		}

		// A trigger meets what a CharacterController or a Rigidbody carries; both sides are told.
		static void Triggers()
		{
			List<Collider> live = new List<Collider>(), movers = new List<Collider>();
			foreach (Collider c in sColliders)
				if (Live(c))
				{
					live.Add(c);
					if (c is CharacterController || c.attachedRigidbody != null)
						movers.Add(c);
				}
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider m in movers)
			{
				Bounds mb = m.bounds;
				foreach (Collider c in live)
				{
					if (c == m || !(c.isTrigger || m.isTrigger) || Own(m, c) || Own(c, m))
						continue;
					KeyValuePair<Collider, Collider> pair = c.mId < m.mId
						? new KeyValuePair<Collider, Collider>(c, m) : new KeyValuePair<Collider, Collider>(m, c);
					if (!now.Contains(pair) && Overlap(mb, c.bounds))
						now.Add(pair);
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in now)
				if (!sTouching.Contains(pair))
				{
					Send(pair.Key, "OnTriggerEnter", pair.Value);
					Send(pair.Value, "OnTriggerEnter", pair.Key);
				}
			foreach (KeyValuePair<Collider, Collider> pair in sTouching)
				if (!now.Contains(pair) && Live(pair.Key) && Live(pair.Value))
				{
					Send(pair.Key, "OnTriggerExit", pair.Value);
					Send(pair.Value, "OnTriggerExit", pair.Key);
				}
			sTouching = now;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			direction.Normalize();
			float best = distance;
			foreach (Collider c in sColliders)
			{
				if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.bounds;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				int axis = -1;
				bool hit = true;
				for (int a = 0; a < 3 && hit; a++)
				{
					float o = Axis(origin, a), d = Axis(direction, a), lo = Axis(b.min, a), hi = Axis(b.max, a);
					if (Math.Abs(d) < 1E-8f)
					{
						hit = o >= lo && o <= hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (t1 > t2)
					{
						float t = t1;
						t1 = t2;
						t2 = t;
					}
					if (t1 > near)
					{
						near = t1;
						axis = a;
					}
					far = Math.Min(far, t2);
					hit = near <= far;
				}
				// A ray starting inside a box does not hit it.
				if (hit && axis >= 0 && near >= 0 && near <= best)
				{
					best = near;
					hitInfo = new RaycastHit { collider = c, point = origin + direction * near };
				}
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in sColliders)
			{
				if (!Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.bounds;
				Vector3 p = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
				if ((p - position).sqrMagnitude <= radius * radius)
					found.Add(c);
			}
			return found.ToArray();
		}
	}
}
