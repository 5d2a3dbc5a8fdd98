// The scene builder's tools: objects, components, inspector values, buttons and blank placeholders
// for art and plain UI pieces.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host {
	public static class Build {
		const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// A new object under parent (a scene root when parent is null).
		public static GameObject obj(string name, Transform parent) {
			GameObject go = new GameObject(name);
			if(parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		public static GameObject obj(string name, Transform parent, Vector3 localPosition) {
			GameObject go = obj(name, parent);
			go.transform.localPosition = localPosition;
			return go;
		}

		// A new object with a component, which gets its blank placeholders.
		public static T node<T>(string name, Transform parent) where T : Component {
			return add<T>(obj(name, parent));
		}

		public static T add<T>(GameObject go) where T : Component {
			T c = go.GetComponent<T>();
			if(c == null) c = go.AddComponent<T>();
			return c;
		}

		// A prefab: an object tree under the kept inactive root, cloned by the game.
		public static T prefab<T>(string name) where T : Component {
			return node<T>(name, Engine.prefabs);
		}

		public static GameObject prefab(string name) {
			return obj(name, Engine.prefabs);
		}

		// Sets an inspector value, public or [SerializeField] private.
		public static void set(object target, string name, object value) {
			for(Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, fields | BindingFlags.DeclaredOnly);
				if(f != null) {
					f.SetValue(target, value);
					return;
				}
			}
			throw new ArgumentException(target.GetType().Name + " has no field " + name);
		}

		public static object get(object target, string name) {
			for(Type t = target.GetType(); t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, fields | BindingFlags.DeclaredOnly);
				if(f != null) return f.GetValue(target);
			}
			throw new ArgumentException(target.GetType().Name + " has no field " + name);
		}

		// A screen button that sends its ID to Main through ButtonSignal.
		public static GameObject button(string id, Transform parent) {
			GameObject go = obj(id, parent);
			add<ButtonSignal>(go).ID = id;
			return go;
		}

		// A button that sends a message to a target, as tk2dButton's inspector sets it.
		public static GameObject button(string name, Transform parent, GameObject target, string message) {
			GameObject go = obj(name, parent);
			tk2dButton b = add<tk2dButton>(go);
			b.targetObject = target;
			b.messageName = message;
			return go;
		}

		public static tk2dTextMesh text(string name, Transform parent, string value) {
			tk2dTextMesh t = node<tk2dTextMesh>(name, parent);
			t.text = value;
			return t;
		}

		static readonly Type[] placeholders = {
			typeof(GameObject), typeof(Transform), typeof(tk2dTextMesh), typeof(tk2dSprite), typeof(AudioSource),
			typeof(ParticleSystem), typeof(Light), typeof(TrailRenderer), typeof(Renderer), typeof(MeshRenderer),
			typeof(AudioClip), typeof(Material), typeof(Texture), typeof(Texture2D), typeof(Mesh)
		};

		// Fills every empty inspector field that holds art or a plain UI piece with a blank placeholder:
		// a child object for parts, a blank asset for clips, materials, textures and meshes.
		public static T blanks<T>(T c) where T : Component {
			for(Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(fields | BindingFlags.DeclaredOnly)) {
					if(f.IsStatic || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					Type type = f.FieldType;
					if(type.IsArray) {
						Array a = (Array)f.GetValue(c);
						if(a == null || Array.IndexOf(placeholders, type.GetElementType()) < 0) continue;
						for(int i = 0; i < a.Length; i++) {
							if(a.GetValue(i) == null || (a.GetValue(i) is UnityEngine.Object && !(UnityEngine.Object)a.GetValue(i))) a.SetValue(blank(type.GetElementType(), f.Name + i, c.transform), i);
						}
						continue;
					}
					if(Array.IndexOf(placeholders, type) < 0) continue;
					UnityEngine.Object current = f.GetValue(c) as UnityEngine.Object;
					if(current == null) f.SetValue(c, blank(type, f.Name, c.transform));
				}
			}
			return c;
		}

		static object blank(Type type, string name, Transform parent) {
			if(type == typeof(GameObject)) return obj(name, parent);
			if(type == typeof(Transform)) return obj(name, parent).transform;
			if(type == typeof(Renderer)) type = typeof(MeshRenderer);
			if(typeof(Component).IsAssignableFrom(type)) return obj(name, parent).AddComponent(type);
			if(type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
			if(type == typeof(Material)) return new Material((Shader)null) { name = name };
			if(type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
			Mesh mesh = new Mesh();
			mesh.name = name;
			return mesh;
		}
	}
}
