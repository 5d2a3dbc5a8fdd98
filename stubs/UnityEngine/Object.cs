// Stand-in for UnityEngine.Object: names, instance ids, Instantiate and Destroy with Unity's rules
// (a destroyed object compares equal to null and converts to false).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int nextID = 1;
		int instanceID = nextID++;
		string objectName = "";
		internal bool destroyed;
		internal bool destroyPending;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public Object() {
		}

		public int GetInstanceID() {
			return instanceID;
		}

		/// <summary>
		/// Unity's ToString shows the namespace-qualified type, such as "Cube
		/// (UnityEngine.GameObject)"; this stub shows only the short type name.
		/// </summary>
		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other) {
			return other is Object && this == (Object)other;
		}

		public override int GetHashCode() {
			return instanceID;
		}

		static bool alive(Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			if(!alive(a) || !alive(b)) return !alive(a) && !alive(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object o) {
			return alive(o);
		}

		public static Object Instantiate(Object original) {
			return Engine.instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Engine.instantiate(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Engine.instantiate(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Engine.instantiate(original, position, rotation);
		}

		public static void Destroy(Object obj) {
			Engine.destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			Engine.destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			Engine.destroyNow(obj);
		}

		/// <summary>
		/// Unity applies DontDestroyOnLoad only to a root object and warns otherwise; this stub
		/// marks the root of whatever object it is given.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if(go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object {
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T>();
			foreach(GameObject go in Engine.sceneObjects()) {
				if(!go.activeInHierarchy) continue;
				if(go is T) found.Add(go as T);
				foreach(Component c in go.components) {
					if(c is T) found.Add(c as T);
				}
			}
			return found.ToArray();
		}

		internal virtual Object cloneObject() {
			Object copy = (Object)MemberwiseClone();
			copy.instanceID = nextID++;
			return copy;
		}
	}
}
