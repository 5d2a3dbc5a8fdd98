// Stand-in for the engine's physics step: bodies move each fixed step under gravity and drag;
// overlapping boxes (axis-aligned, from each collider's position and scale) on layers that collide
// send trigger enter, stay and exit, and collision enter and stay, to both objects (the collider's and
// its rigidbody's); a moving body is pushed out of a solid box and loses its velocity into it. Rays
// hit the boxes.
using System.Collections.Generic;

namespace UnityEngine {
	internal static class PhysicsWorld {
		static HashSet<long> touching = new HashSet<long>();
		static Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();

		internal static void reset() {
			touching.Clear();
			pairs.Clear();
		}

		// The enabled colliders of the active objects, and their rigidbodies when asked for.
		static List<Collider> colliders(List<Rigidbody> bodies = null) {
			List<Collider> list = new List<Collider>();
			foreach(GameObject go in Engine.sceneObjects()) {
				if(!go.activeInHierarchy) continue;
				foreach(Component c in go.components) {
					if(c.destroyed) continue;
					if(c is Collider && ((Collider)c).enabled) list.Add((Collider)c);
					else if(c is Rigidbody && bodies != null) bodies.Add((Rigidbody)c);
				}
			}
			return list;
		}

		internal static void step(float dt) {
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Collider> all = colliders(bodies);
			foreach(Rigidbody body in bodies) move(body, dt);
			// Each collider's body and box, found once a step; a push-out below renews the boxes it moves.
			Rigidbody[] attached = new Rigidbody[all.Count];
			Bounds[] boxes = new Bounds[all.Count];
			for(int i = 0; i < all.Count; i++) {
				attached[i] = all[i].attachedRigidbody;
				boxes[i] = all[i].bounds;
			}
			HashSet<long> now = new HashSet<long>();
			for(int i = 0; i < all.Count; i++) {
				for(int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					Rigidbody ra = attached[i], rb = attached[j];
					if(ra == null && rb == null || ra == rb || Physics.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
					Bounds ba = boxes[i], bb = boxes[j];
					if(!ba.Intersects(bb)) continue;
					long key = ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();
					bool trigger = a.isTrigger || b.isTrigger;
					bool dynamic = ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
					if(!trigger && !dynamic) continue;
					now.Add(key);
					pairs[key] = new Collider[] { a, b };
					bool entered = !touching.Contains(key);
					if(trigger) {
						send(a, b, entered ? "OnTriggerEnter" : "OnTriggerStay", null);
						continue;
					}
					Vector3 relative = (ra == null ? Vector3.zero : ra.velocity) - (rb == null ? Vector3.zero : rb.velocity);
					Vector3 point = contact(ba, bb);
					Vector3 normal = pushOut(ra, rb, ba, bb);
					for(int k = 0; k < all.Count; k++) {
						if(attached[k] != null && (attached[k] == ra || attached[k] == rb)) boxes[k] = all[k].bounds;
					}
					string message = entered ? "OnCollisionEnter" : "OnCollisionStay";
					send(a, b, message, collision(b, a, relative, point, normal));
					send(b, a, message, collision(a, b, -relative, point, -normal));
				}
			}
			foreach(long key in touching) {
				if(now.Contains(key)) continue;
				Collider[] pair = pairs[key];
				pairs.Remove(key);
				if(pair[0] == null || pair[1] == null) continue;
				if(pair[0].isTrigger || pair[1].isTrigger) send(pair[0], pair[1], "OnTriggerExit", null);
				else send(pair[0], pair[1], "OnCollisionExit", null);
			}
			touching = now;
		}

		static void move(Rigidbody body, float dt) {
			if(body.isKinematic || body.sleeping) return;
			Vector3 v = body.velocity;
			if(body.useGravity) v += Physics.gravity * dt;
			v *= Mathf.Clamp01(1f - body.drag * dt);
			Vector3 w = body.angularVelocity * Mathf.Clamp01(1f - body.angularDrag * dt);
			body.velocity = v;
			body.angularVelocity = w;
			Transform t = body.transform;
			t.position += v * dt;
			if(w.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * t.rotation;
		}

		static Vector3 contact(Bounds a, Bounds b) {
			Vector3 min = Vector3.Max(a.min, b.min), max = Vector3.Min(a.max, b.max);
			return (min + max) * 0.5f;
		}

		// Pushes the dynamic bodies apart along the axis of least overlap; returns the normal from b to a.
		static Vector3 pushOut(Rigidbody ra, Rigidbody rb, Bounds a, Bounds b) {
			Vector3 overlap = Vector3.Min(a.max, b.max) - Vector3.Max(a.min, b.min);
			Vector3 normal;
			float depth;
			if(overlap.x <= overlap.y && overlap.x <= overlap.z) {
				normal = a.center.x >= b.center.x ? Vector3.right : Vector3.left;
				depth = overlap.x;
			} else if(overlap.y <= overlap.z) {
				normal = a.center.y >= b.center.y ? Vector3.up : Vector3.down;
				depth = overlap.y;
			} else {
				normal = a.center.z >= b.center.z ? Vector3.forward : Vector3.back;
				depth = overlap.z;
			}
			bool moveA = ra != null && !ra.isKinematic, moveB = rb != null && !rb.isKinematic;
			float share = moveA && moveB ? 0.5f : 1f;
			if(moveA) separate(ra, normal, depth * share);
			if(moveB) separate(rb, -normal, depth * share);
			return normal;
		}

		static void separate(Rigidbody body, Vector3 normal, float depth) {
			body.transform.position += normal * depth;
			float into = Vector3.Dot(body.velocity, normal);
			if(into < 0f) body.velocity = body.velocity - normal * into;
		}

		static Collision collision(Collider other, Collider self, Vector3 relative, Vector3 point, Vector3 normal) {
			Collision c = new Collision();
			c.collider = other;
			c.relativeVelocity = relative;
			c.contacts = new ContactPoint[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } };
			return c;
		}

		// To the collider's object and, when it differs, its rigidbody's object.
		static void send(Collider self, Collider other, string message, Collision info) {
			tell(self, message, info == null ? (object)other : info);
			if(info == null) tell(other, message, self);
		}

		static void tell(Collider self, string message, object argument) {
			GameObject target = self.gameObject;
			target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if(body != null && body.gameObject != target) body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
		}

		// The nearest box the ray enters within maxDistance on the masked layers; a box the ray starts
		// inside is not hit.
		internal static RaycastHit? raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			Vector3 d = direction.normalized;
			RaycastHit? best = null;
			foreach(Collider c in colliders()) {
				if((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				if(b.Contains(origin)) continue;
				float near = 0f, far = maxDistance;
				Vector3 normal = Vector3.zero;
				bool hit = true;
				for(int axis = 0; axis < 3 && hit; axis++) {
					float o = origin[axis], dir = d[axis], lo = b.min[axis], hi = b.max[axis];
					if(Mathf.Abs(dir) < 1e-8f) {
						hit = o >= lo && o <= hi;
						continue;
					}
					float t1 = (lo - o) / dir, t2 = (hi - o) / dir;
					Vector3 n = Vector3.zero;
					n[axis] = dir > 0f ? -1f : 1f;
					if(t1 > t2) { float swap = t1; t1 = t2; t2 = swap; }
					if(t1 > near) { near = t1; normal = n; }
					if(t2 < far) far = t2;
					hit = near <= far;
				}
				if(!hit || best.HasValue && best.Value.distance <= near) continue;
				best = new RaycastHit { point = origin + d * near, normal = normal, distance = near, collider = c };
			}
			return best;
		}
	}
}
