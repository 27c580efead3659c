// Stands in for the engine's physics, in its plainest form: colliders are boxes in world space
// (rotation ignored), CharacterController.Move moves the transform and lands on y = 0, Raycast
// and OverlapSphere test those boxes, a non-kinematic Rigidbody falls by its velocity.
// The frame loop calls Physics.Step(dt) once a frame before Update; Physics.Reset on boot.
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

		public Collider() { Physics.sColliders.Add(this); }

		// The box half-size before the transform's scale.
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalExtents { get { return new Vector3(0.5f, 0.5f, 0.5f); } }

		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				return new Bounds(transform.TransformPoint(LocalCenter), Vector3.Scale(LocalExtents, s) * 2f);
			}
		}
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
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

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents
		{
			get
			{
				float h = Math.Max(height * 0.5f, radius);
				return new Vector3(direction == 0 ? h : radius, direction == 1 ? h : radius, direction == 2 ? h : radius);
			}
		}
	}

	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float height { get; set; }
		public float radius { get; set; }
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }

		public CharacterController()
		{
			height = 2f;
			radius = 0.5f;
		}
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalExtents { get { return new Vector3(radius, Math.Max(height * 0.5f, radius), radius); } }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			isGrounded = p.y <= 0f;
			if (isGrounded)
				p.y = 0f;
			transform.position = p;
			velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
			return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;

		public void AddForce(Vector3 force) { velocity += force / mass * Time.deltaTime; }
		public void AddTorque(Vector3 torque) { angularVelocity += torque / mass * Time.deltaTime; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Vector3 relativeVelocity { get; internal set; }
	}

	public static class Physics
	{
		internal static List<Collider> sColliders = new List<Collider>();
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		internal static void Reset() { sColliders.Clear(); }

		static bool Live(Collider c) { return !c.mDestroyed && c.enabled && c.gameObject.mLive; }

		internal static void Step(float dt)
		{
			sColliders.RemoveAll(c => c.mDestroyed);
			foreach (Rigidbody b in Object.FindObjectsOfType(typeof(Rigidbody)))
				if (!b.isKinematic)
				{
					if (b.useGravity)
						b.velocity += gravity * dt;
					b.transform.position += b.velocity * dt;
				}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			direction.Normalize();
			float best = distance;
			foreach (Collider c in sColliders)
			{
				if (!Live(c) || c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.bounds;
				float near = 0f, far = best;
				Vector3 normal = Vector3.zero;
				bool hit = true;
				for (int a = 0; a < 3 && hit; a++)
				{
					float o = a == 0 ? origin.x : a == 1 ? origin.y : origin.z, d = a == 0 ? direction.x : a == 1 ? direction.y : direction.z;
					float lo = a == 0 ? b.min.x : a == 1 ? b.min.y : b.min.z, hi = a == 0 ? b.max.x : a == 1 ? b.max.y : b.max.z;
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
						normal = Vector3.zero;
						if (a == 0) normal.x = -Math.Sign(d);
						else if (a == 1) normal.y = -Math.Sign(d);
						else normal.z = -Math.Sign(d);
					}
					far = Math.Min(far, t2);
					hit = near <= far;
				}
				if (hit && near <= best)
				{
					best = near;
					hitInfo = new RaycastHit { collider = c, point = origin + direction * near, normal = normal, distance = near };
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
