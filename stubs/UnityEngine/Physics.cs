// Engine stand-in: colliders over simple shapes (sphere, box, the controller's capsule), trigger
// enter/exit, raycasts and overlap queries by layer mask, CharacterController.Move and a plain
// rigid-body integrator (gravity, velocity, explosion force). Not a physics solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) { return origin + direction * d; }
	}
	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}
	public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }
	public class Collision {
		public Collider collider;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}
	public class ControllerColliderHit {
		public CharacterController controller;
		public Collider collider;
		public Vector3 point, normal, moveDirection;
		public float moveLength;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public class Collider : Component {
		[SerializeField] bool m_Enabled = true;
		public bool isTrigger;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Rigidbody attachedRigidbody {
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		internal bool Live { get { return m_Enabled && !destroyed && gameObject.IsLive && gameObject.activeInHierarchy; } }
		internal bool Dynamic { get { return this is CharacterController || attachedRigidbody != null; } }
		/// <summary>Spheres that make up a round shape; null for a box.</summary>
		internal virtual List<KeyValuePair<Vector3, float>> Spheres() { return null; }
		internal virtual Vector3 Center { get { return transform.position; } }
		internal virtual float BoundRadius { get { return 0f; } }
		/// <summary>The point of the shape closest to p (p itself when inside).</summary>
		internal virtual Vector3 ClosestPoint(Vector3 p) { return Center; }
		internal virtual Vector3 InsideNormal(Vector3 p) { return (p - Center).normalized; }
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal override float BoundRadius { get { return WorldRadius; } }
		internal override List<KeyValuePair<Vector3, float>> Spheres() { return new List<KeyValuePair<Vector3, float>> { new KeyValuePair<Vector3, float>(Center, WorldRadius) }; }
		internal override Vector3 ClosestPoint(Vector3 p) {
			Vector3 d = p - Center;
			return d.magnitude <= WorldRadius ? p : Center + d.normalized * WorldRadius;
		}
	}

	/// <summary>
	/// The capsule always lies along the transform's up axis, since this stub has no direction
	/// setting; Unity's CapsuleCollider can lie along the local X, Y or Z axis.
	/// </summary>
	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z)); } }
		internal override float BoundRadius { get { return Mathf.Max(WorldRadius, height * Mathf.Abs(transform.lossyScale.y) / 2f); } }
		internal override List<KeyValuePair<Vector3, float>> Spheres() {
			float r = WorldRadius, half = Mathf.Max(0f, height * Mathf.Abs(transform.lossyScale.y) / 2f - r);
			Vector3 c = Center, up = transform.up;
			List<KeyValuePair<Vector3, float>> spheres = new List<KeyValuePair<Vector3, float>>();
			for (int i = -2; i <= 2; i++) spheres.Add(new KeyValuePair<Vector3, float>(c + up * (half * i / 2f), r));
			return spheres;
		}
		internal override Vector3 ClosestPoint(Vector3 p) {
			float r = WorldRadius, half = Mathf.Max(0f, height * Mathf.Abs(transform.lossyScale.y) / 2f - r);
			Vector3 c = Center, up = transform.up;
			Vector3 axis = c + up * Mathf.Clamp(Vector3.Dot(p - c, up), -half, half);
			Vector3 d = p - axis;
			return d.magnitude <= r ? p : axis + d.normalized * r;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 Center { get { return transform.TransformPoint(center); } }
		internal Vector3 Half { get { return Vector3.Scale(size, transform.lossyScale) * 0.5f; } }
		internal override float BoundRadius { get { Vector3 h = Half; return new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z)).magnitude; } }
		internal override Vector3 ClosestPoint(Vector3 p) {
			Quaternion r = transform.rotation;
			Vector3 local = Quaternion.Inverse(r) * (p - Center), h = Half;
			local = new Vector3(Mathf.Clamp(local.x, -Mathf.Abs(h.x), Mathf.Abs(h.x)), Mathf.Clamp(local.y, -Mathf.Abs(h.y), Mathf.Abs(h.y)), Mathf.Clamp(local.z, -Mathf.Abs(h.z), Mathf.Abs(h.z)));
			return Center + r * local;
		}
		internal override Vector3 InsideNormal(Vector3 p) {
			Quaternion r = transform.rotation;
			Vector3 local = Quaternion.Inverse(r) * (p - Center), h = Half;
			float dx = Mathf.Abs(h.x) - Mathf.Abs(local.x), dy = Mathf.Abs(h.y) - Mathf.Abs(local.y), dz = Mathf.Abs(h.z) - Mathf.Abs(local.z);
			Vector3 n = dy <= dx && dy <= dz ? new Vector3(0, Mathf.Sign(local.y), 0) : dx <= dz ? new Vector3(Mathf.Sign(local.x), 0, 0) : new Vector3(0, 0, Mathf.Sign(local.z));
			return r * n;
		}
		internal Vector3[] Axes() { Quaternion r = transform.rotation; return new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward }; }
	}

	public class CharacterController : CapsuleCollider {
		/// <summary>
		/// slopeLimit and stepOffset are never read in this stub: Move neither climbs steps nor
		/// refuses steep slopes, unlike Unity's controller.
		/// </summary>
		public float slopeLimit = 45f, stepOffset = 0.3f;
		internal CollisionFlags flags;
		Vector3 lastVelocity;
		public bool isGrounded { get { return (flags & CollisionFlags.Below) != 0; } }
		public Vector3 velocity { get { return lastVelocity; } }
		public CollisionFlags collisionFlags { get { return flags; } }

		/// <summary>
		/// Moves and pushes out of solid colliders. As in the engine's collide-and-slide, whose next
		/// step meets again what the first pushed against, each collider touched is reported twice.
		/// </summary>
		public CollisionFlags Move(Vector3 motion) {
			// Move here jumps straight to the end point and only then pushes out of overlaps, so a
			// large motion can pass through thin colliders; Unity sweeps the capsule along the
			// motion and slides along what it meets.
			Vector3 start = transform.position;
			transform.position = start + motion;
			flags = CollisionFlags.None;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			foreach (Collider other in Physics.LiveColliders()) {
				if (other == this || other.isTrigger || Physics.Ignored(this, other) || other.transform.IsChildOf(transform)) continue;
				Vector3 push, point;
				if (!Physics.Penetration(this, other, out push, out point)) continue;
				transform.position += push;
				Vector3 normal = push.sqrMagnitude > 0 ? push.normalized : Vector3.up;
				flags |= normal.y > 0.5f ? CollisionFlags.Below : normal.y < -0.5f ? CollisionFlags.Above : CollisionFlags.Sides;
				hits.Add(new ControllerColliderHit { controller = this, collider = other, point = point, normal = normal, moveDirection = motion.normalized, moveLength = motion.magnitude });
			}
			lastVelocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			for (int pass = 0; pass < 2; pass++)
				foreach (ControllerColliderHit hit in hits) if (hit.collider.Live) gameObject.Deliver("OnControllerColliderHit", hit);
			return flags;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		/// <summary>
		/// detectCollisions is never read here, so the body collides either way, while Unity turns
		/// off its collisions when it is false.
		/// </summary>
		public bool isKinematic, useGravity = true, detectCollisions = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// Both moves take effect at once here; Unity applies MovePosition and MoveRotation during
		/// the next physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
			velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
		}
		public void AddExplosionForce(float force, Vector3 explosionPosition, float radius) {
			Vector3 d = transform.position - explosionPosition;
			float falloff = radius <= 0f ? 1f : Mathf.Clamp01(1f - d.magnitude / radius);
			AddForce((d.sqrMagnitude > 0 ? d.normalized : Vector3.up) * force * falloff);
		}
		public void Sleep() { velocity = Vector3.zero; }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~4;
		public const int AllLayers = ~0;
		static List<Collider> colliders = new List<Collider>();
		static HashSet<KeyValuePair<Collider, Collider>> ignored = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
		static HashSet<KeyValuePair<Collider, Collider>> colliding = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset() { colliders.Clear(); ignored.Clear(); touching.Clear(); colliding.Clear(); }
		internal static void Added(Collider c) { if (!colliders.Contains(c)) colliders.Add(c); }
		internal static List<Collider> LiveColliders() { colliders.RemoveAll(c => c.destroyed); return colliders.Where(c => c.Live).ToList(); }
		static KeyValuePair<Collider, Collider> Pair(Collider a, Collider b) { return a.GetHashCode() < b.GetHashCode() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a); }
		internal static bool Ignored(Collider a, Collider b) { return ignored.Contains(Pair(a, b)); }

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) {
			if (a == null || b == null) return;
			if (ignore) ignored.Add(Pair(a, b)); else ignored.Remove(Pair(a, b));
		}

		/// <summary>How far a must move to leave b, and the touching point on b; false when apart.</summary>
		internal static bool Penetration(Collider a, Collider b, out Vector3 push, out Vector3 point) {
			push = Vector3.zero; point = b.Center;
			if ((a.Center - b.Center).magnitude > a.BoundRadius + b.BoundRadius) return false;
			List<KeyValuePair<Vector3, float>> spheres = a.Spheres();
			if (spheres == null) {
				spheres = b.Spheres();
				if (spheres == null) return BoxesOverlap((BoxCollider)a, (BoxCollider)b, out push, out point);
				bool hit = false;
				foreach (var s in spheres) {
					Vector3 q = a.ClosestPoint(s.Key), d = s.Key - q;
					if (d.magnitude >= s.Value) continue;
					Vector3 n = d.magnitude > 1e-5f ? d.normalized : a.InsideNormal(s.Key);
					Vector3 p = -n * (s.Value - d.magnitude);
					if (!hit || p.sqrMagnitude > push.sqrMagnitude) { push = p; point = q; }
					hit = true;
				}
				return hit;
			}
			bool any = false;
			foreach (var s in spheres) {
				Vector3 q = b.ClosestPoint(s.Key), d = s.Key - q;
				if (d.magnitude >= s.Value) continue;
				Vector3 n = d.magnitude > 1e-5f ? d.normalized : b.InsideNormal(s.Key);
				float depth = d.magnitude > 1e-5f ? s.Value - d.magnitude : s.Value + (b.ClosestPoint(s.Key + n * 1000f) - s.Key).magnitude;
				Vector3 p = n * depth;
				if (!any || p.sqrMagnitude > push.sqrMagnitude) { push = p; point = q; }
				any = true;
			}
			return any;
		}

		static bool BoxesOverlap(BoxCollider a, BoxCollider b, out Vector3 push, out Vector3 point) {
			push = Vector3.zero; point = b.Center;
			float best = float.MaxValue;
			foreach (Vector3 axis in a.Axes().Concat(b.Axes())) {
				float ra = Extent(a, axis), rb = Extent(b, axis), dist = Vector3.Dot(a.Center - b.Center, axis);
				float overlap = ra + rb - Mathf.Abs(dist);
				if (overlap <= 0) return false;
				if (overlap < best) { best = overlap; push = axis * (dist >= 0 ? overlap : -overlap); }
			}
			point = b.ClosestPoint(a.Center);
			return true;
		}
		static float Extent(BoxCollider box, Vector3 axis) {
			Vector3 h = box.Half; Vector3[] ax = box.Axes();
			return Mathf.Abs(h.x * Vector3.Dot(ax[0], axis)) + Mathf.Abs(h.y * Vector3.Dot(ax[1], axis)) + Mathf.Abs(h.z * Vector3.Dot(ax[2], axis));
		}

		static bool InMask(Collider c, int mask) { return ((1 << c.gameObject.layer) & mask) != 0; }

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			return LiveColliders().Where(c => InMask(c, layerMask) && (c.ClosestPoint(position) - position).magnitude <= radius).ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) { RaycastHit h; return Raycast(origin, direction, out h, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(origin, direction, out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit h; return Raycast(origin, direction, out h, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }
		/// <summary>Marches the ray against the shapes: colliders holding the origin are skipped, as the engine does.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = float.MaxValue;
			foreach (Collider c in LiveColliders()) {
				if (!InMask(c, layerMask) || (c.ClosestPoint(origin) - origin).sqrMagnitude < 1e-8f) continue;
				float along = Vector3.Dot(c.Center - origin, dir);
				if ((origin + dir * along - c.Center).magnitude > c.BoundRadius + 1e-3f || along + c.BoundRadius < 0) continue;
				float t = Mathf.Max(0f, along - c.BoundRadius), end = Mathf.Min(distance, along + c.BoundRadius);
				while (t <= end) {
					Vector3 p = origin + dir * t;
					float gap = (c.ClosestPoint(p) - p).magnitude;
					if (gap < 1e-3f) {
						if (t < best) { best = t; hitInfo = new RaycastHit { point = p, distance = t, collider = c, normal = c.InsideNormal(p - dir * 0.01f) }; }
						break;
					}
					t += Mathf.Max(gap, 1e-3f);
				}
			}
			if (hitInfo.collider is BoxCollider) hitInfo.normal = ((BoxCollider)hitInfo.collider).InsideNormal(hitInfo.point);
			return hitInfo.collider != null;
		}

		/// <summary>Moves the rigid bodies one fixed step and sends collision enter on first contact.</summary>
		internal static void Simulate(float dt) {
			// Only position advances here: rotation, angularVelocity and angularDrag are not
			// integrated, mass plays no part in contacts, and only OnCollisionEnter is sent,
			// whereas Unity also sends OnCollisionStay and OnCollisionExit.
			List<Collider> live = LiveColliders();
			foreach (Rigidbody body in live.Select(c => c.attachedRigidbody).Where(r => r != null && !r.isKinematic).Distinct().ToList()) {
				if (body.useGravity) body.velocity += gravity * dt;
				body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
				body.transform.position += body.velocity * dt;
				foreach (Collider own in live.Where(c => c.attachedRigidbody == body && !c.isTrigger))
					foreach (Collider other in live) {
						if (other.isTrigger || other.attachedRigidbody == body || Ignored(own, other)) continue;
						Vector3 push, point;
						var key = Pair(own, other);
						if (!Penetration(own, other, out push, out point)) { colliding.Remove(key); continue; }
						body.transform.position += push;
						Vector3 n = push.sqrMagnitude > 0 ? push.normalized : Vector3.up;
						Vector3 relative = body.velocity;
						body.velocity -= n * Mathf.Min(0f, Vector3.Dot(body.velocity, n));
						if (colliding.Add(key)) {
							body.gameObject.Deliver("OnCollisionEnter", new Collision { collider = other, relativeVelocity = relative, contacts = new[] { new ContactPoint { point = point, normal = n, thisCollider = own, otherCollider = other } } });
							other.gameObject.Deliver("OnCollisionEnter", new Collision { collider = own, relativeVelocity = -relative, contacts = new[] { new ContactPoint { point = point, normal = -n, thisCollider = other, otherCollider = own } } });
						}
					}
			}
		}

		/// <summary>Sends OnTriggerEnter/OnTriggerExit for pairs with a trigger and a moving body that begin or end overlapping.</summary>
		internal static void CheckTriggers() {
			// No OnTriggerStay is sent in this stub; Unity sends it every physics step while the
			// pair keeps overlapping.
			List<Collider> live = LiveColliders();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider a in live.Where(c => c.Dynamic))
				foreach (Collider b in live) {
					if (a == b || !(a.isTrigger || b.isTrigger) || Ignored(a, b)) continue;
					if (b.Dynamic && a.GetHashCode() > b.GetHashCode()) continue;
					Vector3 push, point;
					if (Penetration(a, b, out push, out point)) now.Add(Pair(a, b));
				}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) {
				if (!pair.Key.Live || !pair.Value.Live) continue;
				pair.Key.gameObject.Deliver("OnTriggerEnter", pair.Value);
				if (pair.Value.Live && pair.Key.Live) pair.Value.gameObject.Deliver("OnTriggerEnter", pair.Key);
			}
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) {
				if (!pair.Key.Live || !pair.Value.Live) continue;
				pair.Key.gameObject.Deliver("OnTriggerExit", pair.Value);
				pair.Value.gameObject.Deliver("OnTriggerExit", pair.Key);
			}
			touching = now;
		}
	}
}
