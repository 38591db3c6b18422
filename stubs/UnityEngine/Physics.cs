// Stand-in of Unity's physics: colliders and rigidbodies keep what is set on them; no simulation; a raycast or linecast gives the nearest of the scene's enabled colliders it meets; a trigger is told when a rigidbody's collider enters it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider hitCollider;
		public Vector3 point;
		public float distance;
		public Collider collider { get { return hitCollider; } }
		public Transform transform { get { return hitCollider != null ? hitCollider.transform : null; } }
	}

	public struct ContactPoint
	{
		internal Vector3 contactPoint;
		public Vector3 point { get { return contactPoint; } }
	}

	public class Collision
	{
		internal Collider otherCollider;
		internal ContactPoint[] contactPoints = new ContactPoint[0];
		public Transform transform { get { return otherCollider != null ? otherCollider.transform : null; } }
		public GameObject gameObject { get { return otherCollider != null ? otherCollider.gameObject : null; } }
		public Rigidbody rigidbody { get { return otherCollider != null ? otherCollider.GetComponent<Rigidbody>() : null; } }
		public ContactPoint[] contacts { get { return contactPoints; } }
	}

	public class Collider : Component
	{
		bool isEnabled = true;
		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			Vector3 min = b.center - b.extents, max = b.center + b.extents;
			return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
		}

		// A ray against this collider alone.
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The world box around the eight transformed corners.
		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 c = center + new Vector3(((i & 1) != 0 ? 0.5f : -0.5f) * size.x, ((i & 2) != 0 ? 0.5f : -0.5f) * size.y, ((i & 4) != 0 ? 0.5f : -0.5f) * size.z);
					c = transform.TransformPoint(c);
					min = new Vector3(Math.Min(min.x, c.x), Math.Min(min.y, c.y), Math.Min(min.z, c.z));
					max = new Vector3(Math.Max(max.x, c.x), Math.Max(max.y, c.y), Math.Max(max.z, c.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// Slab test in the box's local space; a ray starting inside the box does not hit it.
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || !gameObject.activeInHierarchy) return false;
			Vector3 lo3 = transform.InverseTransformPoint(ray.origin);
			Vector3 ld3 = transform.InverseTransformPoint(ray.origin + ray.direction) - lo3;
			float[] o = { lo3.x, lo3.y, lo3.z }, d = { ld3.x, ld3.y, ld3.z };
			float[] c = { center.x, center.y, center.z }, s = { size.x, size.y, size.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int a = 0; a < 3; a++)
			{
				float lo = c[a] - s[a] * 0.5f, hi = c[a] + s[a] * 0.5f;
				if (Math.Abs(d[a]) < 1e-9f)
				{
					if (o[a] < lo || o[a] > hi) return false;
					continue;
				}
				float t1 = (lo - o[a]) / d[a], t2 = (hi - o[a]) / d[a];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near > far || near < 0f || near > distance) return false;
			hitInfo.hitCollider = this;
			hitInfo.distance = near;
			hitInfo.point = ray.origin + ray.direction * near;
			return true;
		}
	}

	[Flags]
	public enum CollisionFlags { None = 0, CollidedSides = 1, CollidedBelow = 4 }

	public class CharacterController : Collider
	{
		// Moves by the motion as given; with no colliders to meet, nothing is touched.
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			return CollisionFlags.None;
		}
	}

	public enum ForceMode { Impulse = 1, VelocityChange = 2 }
	public enum RigidbodyConstraints { None = 0 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public bool useConeFriction;
		public bool freezeRotation;
		public RigidbodyConstraints constraints;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		// No simulation: forces move nothing.
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { }
		public void Sleep() { }
		public void WakeUp() { }

		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Collider c = GetComponent<Collider>();
			return c != null ? c.ClosestPointOnBounds(position) : transform.position;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit hit; return Raycast(origin, direction, out hit, distance, layerMask); }
		// As Unity, with no mask every layer but "Ignore Raycast" (2).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, ~4); }
		// The nearest hit among the colliders on the mask's layers (each collider's own Raycast skips disabled ones).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			foreach (GameObject go in Host.SceneObjects())
			{
				if ((layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.components.OfType<Collider>())
				{
					RaycastHit hit;
					if (c.Raycast(ray, out hit, distance) && (hitInfo.collider == null || hit.distance < hitInfo.distance)) hitInfo = hit;
				}
			}
			return hitInfo.collider != null;
		}
		// A line is the ray from start to end, as long as the line.
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask) { RaycastHit hit; return Linecast(start, end, out hit, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask); }
		// No physics scene for a swept sphere: nothing is met.
		public static bool SphereCast(Ray ray, float radius, float distance, int layerMask) { return false; }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }

		// The pairs (trigger, other) whose bounds overlapped at the last step.
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

		/// <summary>Once a frame after FixedUpdate: a trigger's object gets OnTriggerEnter with the other collider when an
		/// enabled collider on an object with a Rigidbody first overlaps the trigger's bounds. No forces, no contacts.</summary>
		internal static void SendTriggers()
		{
			List<Collider> live = Host.SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled).ToList();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider trigger in live.Where(c => c.isTrigger))
				foreach (Collider other in live)
					if (other.gameObject != trigger.gameObject && other.GetComponent<Rigidbody>() != null && trigger.bounds.Intersects(other.bounds))
						now.Add(new KeyValuePair<Collider, Collider>(trigger, other));
			foreach (KeyValuePair<Collider, Collider> pair in now)
				if (!touching.Contains(pair) && pair.Key.enabled) Host.SendToObject(pair.Key.gameObject, "OnTriggerEnter", pair.Value);
			touching = now;
		}
	}
}
