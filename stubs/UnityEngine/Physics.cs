// Stand-in for Unity's physics types: Rigidbody, colliders, collisions and raycasts. Bodies and
// contacts keep their values here; the stepping is the physics stand-in's.
using System.Collections.Generic;

namespace UnityEngine {
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Rigidbody : Component {
		Vector3 linear;
		Vector3 angular;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 centerOfMass;
		internal bool sleeping;

		// Setting a velocity wakes the body, as in Unity.
		public Vector3 velocity {
			get { return linear; }
			set { linear = value; sleeping = false; }
		}

		// In radians per second.
		public Vector3 angularVelocity {
			get { return angular; }
			set { angular = value; sleeping = false; }
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		/// <summary>
		/// Velocity changes at once here, scaled by Time.fixedDeltaTime in Force and Acceleration
		/// modes, whereas Unity applies the force during the next physics step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode) {
			if(isKinematic) return;
			sleeping = false;
			float dt = Time.fixedDeltaTime;
			switch(mode) {
			case ForceMode.Force: velocity += force * (dt / mass); break;
			case ForceMode.Acceleration: velocity += force * dt; break;
			case ForceMode.Impulse: velocity += force / mass; break;
			default: velocity += force; break;
			}
		}

		public void Sleep() {
			linear = Vector3.zero;
			angular = Vector3.zero;
			sleeping = true;
		}

		public void WakeUp() { sleeping = false; }

		public bool IsSleeping() { return sleeping; }
	}

	public class Collider : Component {
		public bool isTrigger;
		public bool enabled = true;

		public Rigidbody attachedRigidbody {
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>
		/// A zero-size box at the transform here, unlike Unity, where a collider's bounds enclose
		/// its shape in world space.
		/// </summary>
		public virtual Bounds bounds {
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x * size.x), Mathf.Abs(s.y * size.y), Mathf.Abs(s.z * size.z)));
			}
		}
	}

	/// <summary>
	/// No bounds override, so in this stub a sphere collider is a point for overlaps and raycasts,
	/// unlike Unity.
	/// </summary>
	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
	}

	public struct ContactPoint {
		public Vector3 point;
		public Vector3 normal;
		public Collider thisCollider;
		public Collider otherCollider;
	}

	public class Collision {
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];

		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public const int DefaultRaycastLayers = -5;
		// The project's layer collision matrix: pairs of layers whose colliders pass through each other.
		static HashSet<int> ignoredLayers = new HashSet<int>();

		public static void IgnoreLayerCollision(int layer1, int layer2) {
			IgnoreLayerCollision(layer1, layer2, true);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) {
			int key = Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2);
			if(ignore) ignoredLayers.Add(key);
			else ignoredLayers.Remove(key);
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) {
			return ignoredLayers.Contains(Mathf.Min(layer1, layer2) * 32 + Mathf.Max(layer1, layer2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			RaycastHit? hit = PhysicsWorld.raycast(origin, direction, maxDistance, layerMask);
			hitInfo = hit ?? default(RaycastHit);
			return hit.HasValue;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}
	}
}
