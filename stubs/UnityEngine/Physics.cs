// Stand-in for Unity's physics (UnityEngine): colliders with world bounds, raycasts and overlaps on those bounds, Rigidbody velocity steps with gravity down to the static ground, trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var rb = (Rigidbody)t.go.GetComponent(typeof(Rigidbody));
					if (rb != null) return rb;
				}
				return null;
			}
		}

		/// <summary>World AABB: the local box (center, scaled half sizes) turned by the rotation.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 c, h;
				LocalBox(out c, out h);
				Transform t = transform;
				Quaternion r = t.rotation;
				Vector3 e = Abs(r * new Vector3(h.x, 0f, 0f)) + Abs(r * new Vector3(0f, h.y, 0f)) + Abs(r * new Vector3(0f, 0f, h.z));
				return new Bounds(t.TransformPoint(c), e * 2f);
			}
		}

		internal virtual void LocalBox(out Vector3 center, out Vector3 half) { center = Vector3.zero; half = Vector3.zero; }
		internal virtual bool WorldSphere(out Vector3 center, out float radius) { center = Vector3.zero; radius = 0f; return false; }
		internal Vector3 absScale { get { return Abs(transform.lossyScale); } }
		internal float maxScale { get { Vector3 s = absScale; return Math.Max(s.x, Math.Max(s.y, s.z)); } }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; half = Vector3.Scale(Abs(size) * 0.5f, absScale); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; float r = Math.Abs(radius) * maxScale; half = new Vector3(r, r, r); }
		internal override bool WorldSphere(out Vector3 c, out float r) { c = transform.TransformPoint(center); r = Math.Abs(radius) * maxScale; return true; }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override void LocalBox(out Vector3 c, out Vector3 half)
		{
			c = center;
			Vector3 s = absScale;
			int axis = Math.Max(0, Math.Min(2, direction));
			float r = Math.Abs(radius) * (axis == 0 ? Math.Max(s.y, s.z) : axis == 1 ? Math.Max(s.x, s.z) : Math.Max(s.x, s.y));
			float h = Math.Max(Math.Abs(height) * s[axis] * 0.5f, r);
			half = new Vector3(r, r, r);
			half[axis] = h;
		}
	}

	/// <summary>Plain: the mesh is taken as a unit cube scaled by the object.</summary>
	public class MeshCollider : Collider
	{
		internal override void LocalBox(out Vector3 c, out Vector3 half) { c = Vector3.zero; half = absScale * 0.5f; }
	}

	public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
	public struct JointSpring { public float spring, damper, targetPosition; }
	public struct WheelHit { public Vector3 point, normal, forwardDir, sidewaysDir; public Collider collider; public float force, forwardSlip, sidewaysSlip; }

	/// <summary>A suspension ray down from the wheel center (radius + suspensionDistance long), with no contact before the physics has stepped the wheel once, as in Unity; rpm follows the body's velocity at the wheel.</summary>
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float suspensionDistance = 0.3f;
		public float mass = 20f;
		/// <summary>
		/// motorTorque and brakeTorque are only stored, and the friction curves are never read; the
		/// spring only feeds WheelHit.force and does not hold the body up. Unlike Unity, this
		/// stub's wheels never drive, brake, grip or carry the vehicle.
		/// </summary>
		public float motorTorque, brakeTorque, steerAngle;
		public JointSpring suspensionSpring = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
		public WheelFrictionCurve forwardFriction = new WheelFrictionCurve { extremumSlip = 0.4f, extremumValue = 1f, asymptoteSlip = 0.8f, asymptoteValue = 0.5f, stiffness = 1f };
		public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { extremumSlip = 0.2f, extremumValue = 1f, asymptoteSlip = 0.5f, asymptoteValue = 0.75f, stiffness = 1f };
		float spin;
		bool stepped;

		float worldRadius { get { return Math.Abs(radius) * maxScale; } }
		Quaternion steered { get { return transform.rotation * Quaternion.Euler(0f, steerAngle, 0f); } }
		internal override void LocalBox(out Vector3 c, out Vector3 half) { c = center; float r = worldRadius; half = new Vector3(r, r, r); }

		public bool isGrounded { get { WheelHit h; return GetGroundHit(out h); } }
		public float rpm
		{
			get
			{
				Rigidbody rb = attachedRigidbody;
				float r = worldRadius;
				if (rb == null || r <= 0f) return 0f;
				float v = Vector3.Dot(rb.GetPointVelocity(transform.TransformPoint(center)), steered * Vector3.forward);
				return v / (2f * Mathf.PI * r) * 60f;
			}
		}

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			if (!stepped) return false;
			Transform t = transform;
			Vector3 o = t.TransformPoint(center), down = -t.up;
			float travel = suspensionDistance * absScale.y, len = travel + worldRadius;
			Rigidbody own = attachedRigidbody;
			List<RaycastHit> hits = Physics.Cast(o, down, 0f, len, Physics.DefaultRaycastLayers,
				c => !c.isTrigger && !(c is WheelCollider) && (own != null ? c.attachedRigidbody != own : c.gameObject != gameObject));
			if (hits.Count == 0) return false;
			RaycastHit g = hits[0];
			hit.point = g.point; hit.normal = g.normal; hit.collider = g.collider;
			hit.forwardDir = steered * Vector3.forward; hit.sidewaysDir = steered * Vector3.right;
			hit.force = Math.Max(0f, len - g.distance) * suspensionSpring.spring;
			return true;
		}

		public void GetWorldPose(out Vector3 pos, out Quaternion quat)
		{
			Transform t = transform;
			Vector3 o = t.TransformPoint(center), down = -t.up;
			float travel = suspensionDistance * absScale.y;
			WheelHit h;
			float drop = GetGroundHit(out h) ? Mathf.Clamp(Vector3.Dot(h.point - o, down) - worldRadius, 0f, travel) : travel;
			pos = o + down * drop;
			quat = steered * Quaternion.Euler(spin, 0f, 0f);
		}

		internal void Spin(float dt) { stepped = true; spin = (spin + rpm * 6f * dt) % 360f; }
	}

	public class Rigidbody : Component
	{
		Vector3 v, w;
		bool sleeping;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		public Vector3 centerOfMass;

		public Vector3 velocity { get { return v; } set { v = value; sleeping = false; } }
		public Vector3 angularVelocity { get { return w; } set { w = value; sleeping = false; } }

		Vector3 Delta(Vector3 f, ForceMode mode)
		{
			float m = Math.Max(mass, 1e-7f);
			switch (mode)
			{
				case ForceMode.Force: return f / m * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / m;
				default: return f;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (isKinematic) return; v += Delta(force, mode); sleeping = false; }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		/// <summary>Plain: the inertia is taken as the mass on every axis.</summary>
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			w = Vector3.ClampMagnitude(w + Delta(torque, mode), maxAngularVelocity);
			sleeping = false;
		}
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
		}
		/// <summary>Pushes away from the explosion (lowered by upwardsModifier), falling off linearly to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 com = transform.TransformPoint(centerOfMass);
			float dist = Vector3.Distance(com, explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius) return;
			Vector3 dir = com - (explosionPosition - Vector3.up * upwardsModifier);
			dir = dir.sqrMagnitude > 0f ? dir.normalized : Vector3.up;
			float k = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			AddForce(dir * explosionForce * k, mode);
		}
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return v + Vector3.Cross(w, worldPoint - transform.TransformPoint(centerOfMass)); }
		/// <summary>
		/// This and MoveRotation set the transform at once. Unity instead moves the body during the
		/// next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void WakeUp() { sleeping = false; }
		public void Sleep() { sleeping = true; v = Vector3.zero; w = Vector3.zero; }
		public bool IsSleeping() { return sleeping; }

		/// <summary>
		/// Bodies only move by their own velocity, and the landing in Fall is the only thing that
		/// stops them. Unity resolves contacts between colliders, but here overlapping bodies pass
		/// through each other and only receive the messages sent by Physics.Step.
		/// </summary>
		internal void Step(float dt, List<Collider> ground)
		{
			if (isKinematic || sleeping) return;
			if (useGravity) Fall(dt, ground);
			RigidbodyConstraints c = constraints;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			Transform t = transform;
			if (v.sqrMagnitude > 0f) t.position += v * dt;
			if (w.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
			v *= Mathf.Clamp01(1f - drag * dt);
			w *= Mathf.Clamp01(1f - angularDrag * dt);
		}

		/// <summary>Gravity, plain: a body whose lowest point (a wheel reaching down by its suspension) is above the static ground under it speeds down, lands on that ground and rests there.</summary>
		void Fall(float dt, List<Collider> statics)
		{
			float bottom = float.PositiveInfinity, top = float.NegativeInfinity;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (!c.enabled || c.isTrigger || c.attachedRigidbody != this) continue;
				Bounds b = c.bounds;
				bottom = Math.Min(bottom, b.min.y - (c is WheelCollider wheel ? wheel.suspensionDistance : 0f));
				top = Math.Max(top, b.max.y);
			}
			if (float.IsInfinity(bottom)) return;
			Vector3 p = transform.position;
			List<RaycastHit> ground = Physics.Cast(new Vector3(p.x, top, p.z), Vector3.down, 0f, float.PositiveInfinity, Physics.AllLayers, null, statics);
			float drop = ground.Count > 0 ? bottom - ground[0].point.y : float.PositiveInfinity;
			if (drop <= 0f)
			{
				if (v.y < 0f) v.y = 0f;
				return;
			}
			v += Physics.gravity * dt;
			if (v.y * dt < -drop)
			{
				transform.position += Vector3.down * drop;
				v.y = 0f;
			}
		}
	}

	public struct RaycastHit
	{
		Collider m_Collider;
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		/// <summary>The hit rigidbody's transform, else the collider's.</summary>
		public Transform transform { get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null; } }
		internal RaycastHit(Collider c, Vector3 p, Vector3 n, float d) : this() { m_Collider = c; point = p; normal = n; distance = d; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
		public float separation { get; internal set; }
	}

	/// <summary>What one side of a contact receives: the other collider, and one contact point at the middle of the overlap with the normal pointing toward this side.</summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct LayerMask
	{
		int m_Mask;
		/// <summary>
		/// Only these built-in layer names are known, so NameToLayer gives -1 for any other name.
		/// In Unity, layers named in the project's settings also resolve.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<long> ignored = new HashSet<long>();
		static Dictionary<long, Pair> contacts = new Dictionary<long, Pair>();

		class Pair { public Collider a, b; public bool trigger; }

#pragma warning disable CA2255
		[ModuleInitializer]
		internal static void Hook() { Engine.PhysicsStep += Step; }
#pragma warning restore CA2255

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, maxDistance, layerMask, null).Count > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(origin, direction, 0f, maxDistance, layerMask, null), out hitInfo);
		}
		public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0f, maxDistance, layerMask, null).ToArray();
		}
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask); }
		/// <summary>Colliders' boxes grown by the radius (spheres as spheres); the point is the nearest one on the hit collider.</summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(origin, direction, Math.Max(0f, radius), maxDistance, layerMask, null), out hitInfo);
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var list = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
			{
				Vector3 sc; float sr;
				if (c.WorldSphere(out sc, out sr)) { if ((sc - position).magnitude <= sr + radius) list.Add(c); continue; }
				// Non-sphere colliders are tested by their world AABB. A rotated box or a capsule
				// can therefore be reported where Unity, which tests the real shape, would report
				// nothing.
				Bounds b = c.bounds;
				if ((Vector3.Min(Vector3.Max(position, b.min), b.max) - position).magnitude <= radius) list.Add(c);
			}
			return list.ToArray();
		}
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null) { Debug.LogError("Ignore collision failed. Both colliders need to be activated when calling this IgnoreCollision"); return; }
			if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
		}
		public static bool GetIgnoreCollision(Collider collider1, Collider collider2) { return ignored.Contains(Key(collider1, collider2)); }

		static bool First(List<RaycastHit> hits, out RaycastHit hit) { hit = hits.Count > 0 ? hits[0] : default(RaycastHit); return hits.Count > 0; }

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y) { int s = x; x = y; y = s; }
			return ((long)x << 32) | (uint)y;
		}

		/// <summary>Enabled colliders of active objects on the mask's layers.</summary>
		internal static List<Collider> Colliders(int layerMask)
		{
			var list = new List<Collider>();
			foreach (GameObject r in Engine.roots.ToArray()) Collect(r.tr, layerMask, list, null);
			return list;
		}

		static void Collect(Transform t, int mask, List<Collider> colliders, List<Rigidbody> bodies)
		{
			GameObject g = t.go;
			if (g.destroyed || !g.activeSelf) return;
			foreach (Component c in g.components)
			{
				if (c.destroyed) continue;
				if (c is Collider col && col.enabled && (mask & (1 << g.layer)) != 0) colliders.Add(col);
				else if (bodies != null && c is Rigidbody rb) bodies.Add(rb);
			}
			foreach (Transform child in t.children.ToArray()) Collect(child, mask, colliders, bodies);
		}

		/// <summary>Casts a ray (radius 0) or a sphere; hits sorted nearest first. Colliders the cast starts inside are not hit, as in Unity.</summary>
		internal static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, Func<Collider, bool> filter, List<Collider> among = null)
		{
			var hits = new List<RaycastHit>();
			if (direction.sqrMagnitude < 1e-12f || maxDistance < 0f) return hits;
			Vector3 d = direction.normalized;
			foreach (Collider c in among ?? Colliders(layerMask))
			{
				if (filter != null && !filter(c)) continue;
				float t; Vector3 p, n;
				if (Hit(c, origin, d, radius, out t, out p, out n) && t <= maxDistance) hits.Add(new RaycastHit(c, p, n, t));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static bool Hit(Collider c, Vector3 o, Vector3 d, float radius, out float t, out Vector3 p, out Vector3 n)
		{
			t = 0f; p = Vector3.zero; n = Vector3.zero;
			Vector3 sc; float sr;
			if (c.WorldSphere(out sc, out sr))
			{
				float R = sr + radius;
				Vector3 oc = o - sc;
				float b = Vector3.Dot(oc, d), cc = oc.sqrMagnitude - R * R;
				if (cc < 0f) return false;
				float disc = b * b - cc;
				if (disc < 0f) return false;
				t = -b - Mathf.Sqrt(disc);
				if (t < 0f) return false;
				n = (o + d * t - sc).normalized;
				p = sc + n * sr;
				return true;
			}
			// Boxes, capsules, meshes and wheels are all hit on their world AABB, grown by the
			// cast radius. A rotated box can be hit in empty corners, and a mesh is hit as a
			// scaled unit cube, where Unity tests the real shape.
			Bounds box = c.bounds;
			Vector3 grow = new Vector3(radius, radius, radius), mn = box.min - grow, mx = box.max + grow;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i], di = d[i];
				if (Math.Abs(di) < 1e-9f) { if (oi < mn[i] || oi > mx[i]) return false; continue; }
				float t1 = (mn[i] - oi) / di, t2 = (mx[i] - oi) / di;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0f) return false;
			t = tmin;
			n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			Vector3 q = o + d * t;
			p = radius > 0f ? Vector3.Min(Vector3.Max(q, box.min), box.max) : q;
			if (radius > 0f && (q - p).sqrMagnitude > 1e-12f) n = (q - p).normalized;
			return true;
		}

		struct Entry { public Collider c; public Bounds b; public Rigidbody rb; }

		/// <summary>One fixed step: moves the bodies, then sends Enter/Stay/Exit for pairs whose bounds start, keep and stop touching.</summary>
		internal static void Step()
		{
			// The step length here grows and shrinks with timeScale. Unity keeps each physics step
			// at fixedDeltaTime and changes how often steps run instead.
			float dt = Time.fixedDeltaTime * Time.timeScale;
			var colliders = new List<Collider>();
			var bodies = new List<Rigidbody>();
			foreach (GameObject r in Engine.roots.ToArray()) Collect(r.tr, AllLayers, colliders, bodies);
			// The static ground the bodies fall to, collected once for the step.
			List<Collider> ground = colliders.FindAll(c => !c.destroyed && !c.isTrigger && c.attachedRigidbody == null);
			foreach (Rigidbody rb in bodies) if (!rb.destroyed) rb.Step(dt, ground);

			var entries = new List<Entry>();
			foreach (Collider c in colliders)
			{
				if (c.destroyed) continue;
				if (c is WheelCollider wc) { wc.Spin(dt); continue; }
				entries.Add(new Entry { c = c, b = c.bounds, rb = c.attachedRigidbody });
			}
			entries.Sort((x, y) => x.b.min.x.CompareTo(y.b.min.x));
			var now = new Dictionary<long, Pair>();
			for (int i = 0; i < entries.Count; i++)
			{
				Entry a = entries[i];
				Vector3 amin = a.b.min, amax = a.b.max;
				for (int j = i + 1; j < entries.Count && entries[j].b.min.x <= amax.x; j++)
				{
					Entry b = entries[j];
					if (a.c.gameObject == b.c.gameObject) continue;
					if (a.rb == null && b.rb == null) continue;
					if (a.rb != null && a.rb == b.rb) continue;
					Vector3 bmin = b.b.min, bmax = b.b.max;
					if (bmin.y > amax.y || bmax.y < amin.y || bmin.z > amax.z || bmax.z < amin.z) continue;
					long key = Key(a.c, b.c);
					if (ignored.Contains(key)) continue;
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					if (!trigger && !Dynamic(a.rb) && !Dynamic(b.rb)) continue;
					now[key] = new Pair { a = a.c, b = b.c, trigger = trigger };
				}
			}

			var events = new List<KeyValuePair<string, Pair>>();
			foreach (var kv in now) events.Add(new KeyValuePair<string, Pair>(contacts.ContainsKey(kv.Key) ? "Stay" : "Enter", kv.Value));
			foreach (var kv in contacts) if (!now.ContainsKey(kv.Key)) events.Add(new KeyValuePair<string, Pair>("Exit", kv.Value));
			contacts = now;
			foreach (var e in events)
			{
				Pair p = e.Value;
				Send(p, p.a, p.b, e.Key);
				Send(p, p.b, p.a, e.Key);
			}
		}

		static bool Dynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

		static void Send(Pair p, Collider self, Collider other, string phase)
		{
			GameObject g = self.gameObject;
			Rigidbody rb = self.attachedRigidbody;
			GameObject g2 = rb != null && rb.gameObject != g ? rb.gameObject : null;
			if (p.trigger)
			{
				Engine.Dispatch(g, "OnTrigger" + phase, other);
				if (g2 != null) Engine.Dispatch(g2, "OnTrigger" + phase, other);
				return;
			}
			var col = new Collision { collider = other, contacts = new[] { Contact(self, other) } };
			Rigidbody orb = other.attachedRigidbody;
			col.relativeVelocity = (orb != null ? orb.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
			Engine.Dispatch(g, "OnCollision" + phase, col);
			if (g2 != null) Engine.Dispatch(g2, "OnCollision" + phase, col);
		}

		/// <summary>The middle of the bounds' overlap; the normal is the axis of least overlap, pointing from the other toward this side.</summary>
		static ContactPoint Contact(Collider self, Collider other)
		{
			Bounds a = self.bounds, b = other.bounds;
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
			int axis = 0;
			for (int i = 1; i < 3; i++) if (hi[i] - lo[i] < hi[axis] - lo[axis]) axis = i;
			Vector3 n = Vector3.zero;
			n[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			return new ContactPoint { point = (lo + hi) * 0.5f, normal = n, thisCollider = self, otherCollider = other, separation = -Math.Max(0f, hi[axis] - lo[axis]) };
		}
	}
}
