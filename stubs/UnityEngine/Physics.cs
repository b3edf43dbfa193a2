// Stand-in for the Unity engine's physics: colliders and rigidbodies keep the values set on them;
// ray casts and overlap queries test enabled colliders' world bounds with layer masks; a ray that
// starts inside a collider does not hit it. There is no simulation and no collision or trigger
// message.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Every query treats a collider as the world axis-aligned box around it, so a rotated box or a
	/// sphere is hit wherever that box reaches.
	/// </summary>
	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Enemy", "Damageable", "Player" };

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] ?? "" : ""; }

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
				if (NameToLayer(n) >= 0)
					mask |= 1 << NameToLayer(n);
			return mask;
		}
	}

	public enum ForceMode
	{
		Force,
		Acceleration,
		Impulse,
		VelocityChange
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// Without a shape of its own, a collider fills the unit box of its transform.
		public virtual Bounds bounds { get { return Physics.WorldBounds(transform, Vector3.zero, Vector3.one); } }

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds { get { return Physics.WorldBounds(transform, center, Vector3.one * radius * 2); } }
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip { get; set; }
		public float extremumValue { get; set; }
		public float asymptoteSlip { get; set; }
		public float asymptoteValue { get; set; }
		public float stiffness { get; set; }
	}

	public struct WheelHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider collider { get; set; }
		public float forwardSlip { get; set; }
		public float sidewaysSlip { get; set; }
	}

	public class WheelCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float suspensionDistance { get; set; } = 0.3f;
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
		/// <summary>
		/// Settable here for the host or a test to fill in; in Unity rpm and isGrounded are
		/// read-only.
		/// </summary>
		public float rpm { get; set; }
		public bool isGrounded { get; set; }
		public WheelFrictionCurve forwardFriction { get; set; }
		public WheelFrictionCurve sidewaysFriction { get; set; }

		/// <summary>
		/// Always reports no contact, unlike Unity, which fills the hit from the ground a grounded
		/// wheel touches.
		/// </summary>
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			return false;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		// A force changes the velocity as one physics step would; nothing moves the body.
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
			case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
			case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
			case ForceMode.Impulse: velocity += force / mass; break;
			default: velocity += force; break;
			}
		}

		/// <summary>
		/// The position is ignored, so no torque results; Unity adds torque when the point is off
		/// the center of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { AddForce(force, mode); }
		/// <summary>
		/// Radius and falloff are ignored, so every body gets the full force even beyond the
		/// radius; Unity weakens it with distance and gives none outside.
		/// </summary>
		public void AddExplosionForce(float force, Vector3 position, float radius) { AddForce((transform.position - position).normalized * force, ForceMode.Force); }

		/// <summary>
		/// Divides by mass; Unity divides torque by the inertia tensor.
		/// </summary>
		public void AddTorque(Vector3 torque)
		{
			if (!isKinematic)
				angularVelocity += torque / mass * Time.fixedDeltaTime;
		}

		/// <summary>
		/// Moves the transform at once; Unity moves the body in the next physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Collision
	{
		public GameObject gameObject { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
		public Rigidbody rigidbody { get { return gameObject != null ? gameObject.GetComponent<Rigidbody>() : null; } }
		public Vector3 relativeVelocity { get; set; }
		public Vector3 impactForceSum { get; set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		// The box (center, size) of a transform's local space as a world axis-aligned box.
		internal static Bounds WorldBounds(Transform t, Vector3 center, Vector3 size)
		{
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}

		static IEnumerable<Collider> Colliders(int layerMask)
		{
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
					yield return c;
		}

		/// <summary>
		/// The normal is the box face the point lies furthest out on, not the surface normal of a
		/// sphere as in Unity.
		/// </summary>
		static RaycastHit Hit(Collider c, Ray ray, float d)
		{
			Vector3 p = ray.GetPoint(d);
			Bounds b = c.bounds;
			Vector3 local = p - b.center, n = Vector3.zero;
			float best = -1;
			for (int i = 0; i < 3; i++)
			{
				float r = b.extents[i] > 0 ? Math.Abs(local[i]) / b.extents[i] : 0;
				if (r > best)
				{
					best = r;
					n = Vector3.zero;
					n[i] = Math.Sign(local[i]) == 0 ? 1 : Math.Sign(local[i]);
				}
			}
			return new RaycastHit { point = p, distance = d, collider = c, normal = n };
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask))
			{
				float d;
				Bounds b = c.bounds;
				Vector3 inside = ray.origin - b.center;
				if (Math.Abs(inside.x) < b.extents.x && Math.Abs(inside.y) < b.extents.y && Math.Abs(inside.z) < b.extents.z)
					continue;
				if (b.IntersectRay(ray, out d) && d <= maxDistance)
					hits.Add(Hit(c, ray, d));
			}
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layermask) { return RaycastAll(new Ray(origin, direction), maxDistance, layermask); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
			return hits.Length > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit h; return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, DefaultRaycastLayers); }

		// The capsule is tested as spheres along its axis.
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask)
		{
			int steps = Math.Max(1, (int)Math.Ceiling((end - start).magnitude / Math.Max(radius, 0.01f)));
			for (int i = 0; i <= steps; i++)
				if (OverlapSphere(Vector3.Lerp(start, end, i / (float)steps), radius, layermask).Length > 0)
					return true;
			return false;
		}
	}
}
