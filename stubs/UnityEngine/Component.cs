// Stand-in for UnityEngine.Component and Behaviour: the parts of a game object, with the Unity 4
// shortcuts (rigidbody, renderer, camera, light, audio, collider).
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject ownerObject;
		internal bool awakened;

		public GameObject gameObject {
			get { return ownerObject; }
		}

		public Transform transform {
			get { return ownerObject == null ? null : ownerObject.transform; }
		}

		public override string name {
			get { return ownerObject == null ? base.name : ownerObject.name; }
			set { if(ownerObject != null) ownerObject.name = value; }
		}

		public string tag {
			get { return ownerObject.tag; }
			set { ownerObject.tag = value; }
		}

		public bool CompareTag(string tag) { return ownerObject.CompareTag(tag); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public Component GetComponent(Type type) { return ownerObject.GetComponent(type); }
		public T GetComponent<T>() { return ownerObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return ownerObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return ownerObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return ownerObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return ownerObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return ownerObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return ownerObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { ownerObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { ownerObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { ownerObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { ownerObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { ownerObject.BroadcastMessage(methodName, value, options); }

		// Called by Instantiate on the copy after Unity's field copy; engine parts copy their own state.
		internal virtual void copyFrom(Component original, Func<object, object> remap) {
		}
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;

		public bool enabled {
			get { return isEnabled; }
			set {
				if(isEnabled == value) return;
				isEnabled = value;
				if(ownerObject != null && ownerObject.activeInHierarchy && awakened) {
					if(value) Engine.enable(this);
					else Engine.callMessage(this, "OnDisable", null, false);
				}
			}
		}

		public bool isActiveAndEnabled {
			get { return isEnabled && ownerObject != null && ownerObject.activeInHierarchy; }
		}
	}
}
