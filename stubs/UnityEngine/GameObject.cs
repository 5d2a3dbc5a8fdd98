// Stand-in for UnityEngine.GameObject: components, activation with the life cycle, tags, layers
// and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keepOnLoad;
		Transform ownTransform;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) : this(name, new Type[0]) {
		}

		public GameObject(string name, params Type[] types) {
			this.name = name;
			ownTransform = new Transform();
			attach(ownTransform);
			Engine.addGameObject(this);
			foreach(Type t in types) AddComponent(t);
		}

		internal GameObject(bool bare) {
		}

		internal void attach(Component c) {
			c.ownerObject = this;
			if(c is Transform) ownTransform = (Transform)c;
			components.Add(c);
		}

		public Transform transform {
			get { return ownTransform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get {
				if(destroyed || !active) return false;
				Transform p = ownTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if(active == value) return;
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if(was != now) Engine.activationChanged(this, now);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool CompareTag(string other) {
			return tag == other;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			foreach(RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				// Only the first type named by each RequireComponent is added in this stub; Unity
				// also adds the second and third types it names.
				if(req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			Engine.componentAdded(c);
			return c;
		}

		public Component GetComponent(Type type) {
			foreach(Component c in components) {
				if(type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public T GetComponent<T>() {
			foreach(Component c in components) {
				if(c is T && !c.destroyed) return (T)(object)c;
			}
			return default(T);
		}

		public Component GetComponent(string type) {
			foreach(Component c in components) {
				if(c.GetType().Name == type && !c.destroyed) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach(Component c in components) {
				if(c is T && !c.destroyed) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> list = new List<T>();
			collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void collect<T>(GameObject go, List<T> list, bool includeInactive) {
			if(!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach(Transform child in go.transform.children.ToArray()) collect(child.gameObject, list, includeInactive);
		}

		public T GetComponentInParent<T>() {
			for(Transform t = transform; t != null; t = t.parent) {
				if(!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if(c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach(Component c in components.ToArray()) {
				if(c is MonoBehaviour && !c.destroyed) received |= Engine.callMessage(c, methodName, value, true);
			}
			if(!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		/// <summary>
		/// In this stub options is ignored and every object in the tree gets DontRequireReceiver,
		/// so nothing is logged when no one receives the message; Unity logs an error under
		/// RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			foreach(GameObject go in Engine.treeOf(this)) go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// Only the whole name is compared, so a path such as "Parent/Child" finds nothing in this
		/// stub; Unity's Find follows such a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			foreach(GameObject go in Engine.sceneObjects()) {
				if(go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub (FindWithTag gives null),
		/// unlike Unity, which throws; tags here are free strings with no list of defined ones.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> list = new List<GameObject>();
			foreach(GameObject go in Engine.sceneObjects()) {
				if(go.tag == tag && go.activeInHierarchy) list.Add(go);
			}
			return list.ToArray();
		}
	}
}
