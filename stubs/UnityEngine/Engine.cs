// Stand-in for the Unity player loop: the objects of the scene and the prefabs, the life cycle in
// Unity's order, Instantiate's copy rules, deferred and timed Destroy, coroutines, Invoke and scene
// loading. The host drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		// Behaviours waiting for Start, in the order they became active.
		static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Invocation> invocations = new List<Invocation>();
		static List<Object> pendingDestroys = new List<Object>();
		static List<KeyValuePair<float, Object>> timedDestroys = new List<KeyValuePair<float, Object>>();
		static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static GameObject prefabHolder;
		static int building;
		static double fixedAccumulator;
		static string pendingScene;
		static AsyncOperation pendingOperation;

		// One frame of game time, as the host steps it; FixedUpdate runs in steps of Time.fixedDeltaTime.
		public static float frameStep = 0.02f;
		// Exceptions thrown by game code, logged as Unity logs them and kept for the tests.
		public static List<string> errors = new List<string>();
		// Runs at the end of each frame (the host reads the screen here).
		public static Action frameEnded;
		public static string loadedScene = "";
		public static bool quitRequested;

		class Invocation {
			public MonoBehaviour owner;
			public string method;
			public float due;
			public float repeat;
		}

		// Prefabs are built under this inactive root, kept between scenes: they get no life cycle until cloned.
		public static Transform prefabs {
			get {
				if(prefabHolder == null) {
					prefabHolder = new GameObject("Prefabs");
					prefabHolder.active = false;
					prefabHolder.keepOnLoad = true;
				}
				return prefabHolder.transform;
			}
		}

		public static void registerScene(string name, Action builder) {
			sceneBuilders[name] = builder;
		}

		// Clears everything, prefabs included, and restarts the clock (each test starts here).
		public static void reset() {
			foreach(GameObject go in objects.ToArray()) {
				if(go.transform.parent == null) destroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			started.Clear();
			startQueue.Clear();
			coroutines.Clear();
			invocations.Clear();
			pendingDestroys.Clear();
			timedDestroys.Clear();
			errors.Clear();
			prefabHolder = null;
			building = 0;
			fixedAccumulator = 0;
			pendingScene = null;
			pendingOperation = null;
			loadedScene = "";
			quitRequested = false;
			Time.reset();
			Random.seed = Random.InitialSeed();
			PhysicsWorld.reset();
			Network.reset();
			Application.openedURLs.Clear();
			AndroidJavaClass.notifications.Clear();
			Input.reset();
			PlayerPrefs.reload();
		}

		// Builds a scene: objects created inside get their Awake and OnEnable once the builder returns,
		// after the inspector values are set.
		public static void build(Action builder) {
			building++;
			try {
				builder();
			} finally {
				building--;
			}
			if(building == 0) {
				foreach(GameObject go in objects.ToArray()) {
					if(go.transform.parent == null && !go.destroyed && go.activeInHierarchy) activate(go);
				}
			}
		}

		public static void loadScene(string name) {
			Action builder;
			if(!sceneBuilders.TryGetValue(name, out builder)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it has no builder");
				return;
			}
			foreach(GameObject go in objects.ToArray()) {
				if(go.transform.parent == null && !go.keepOnLoad && !go.destroyed) destroyNow(go);
			}
			loadedScene = name;
			build(builder);
		}

		internal static void requestScene(string name, AsyncOperation operation) {
			pendingScene = name;
			pendingOperation = operation;
		}

		internal static void addGameObject(GameObject go) {
			objects.Add(go);
		}

		internal static IEnumerable<GameObject> sceneObjects() {
			foreach(GameObject go in objects.ToArray()) {
				if(!go.destroyed) yield return go;
			}
		}

		internal static List<GameObject> treeOf(GameObject root) {
			List<GameObject> list = new List<GameObject>();
			addTree(root, list);
			return list;
		}

		static void addTree(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach(Transform child in go.transform.children.ToArray()) addTree(child.gameObject, list);
		}

		internal static void componentAdded(Component c) {
			if(c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			if(building == 0 && c.gameObject.activeInHierarchy) awaken(c);
		}

		internal static void activationChanged(GameObject go, bool now) {
			if(building > 0) return;
			if(now) {
				activate(go);
				return;
			}
			foreach(GameObject g in treeOf(go)) {
				foreach(Component c in g.components.ToArray()) {
					if(c is Behaviour && c.awakened && ((Behaviour)c).isEnabled && !c.destroyed) callMessage(c, "OnDisable", null, false);
					if(c is MonoBehaviour) stopCoroutines((MonoBehaviour)c, null, null);
				}
			}
		}

		static void activate(GameObject root) {
			foreach(GameObject g in treeOf(root)) {
				foreach(Component c in g.components.ToArray()) {
					if(!c.destroyed && g.activeInHierarchy) awaken(c);
				}
			}
		}

		static void awaken(Component c) {
			if(!c.awakened) {
				c.awakened = true;
				callMessage(c, "Awake", null, false);
			}
			if(c is Behaviour && ((Behaviour)c).isEnabled && c.gameObject.activeInHierarchy && !c.destroyed) enable((Behaviour)c);
		}

		// OnEnable; a behaviour not started yet waits for Start in the order the behaviours were last enabled.
		internal static void enable(Behaviour b) {
			if(b is MonoBehaviour && !started.Contains((MonoBehaviour)b)) {
				startQueue.Remove((MonoBehaviour)b);
				startQueue.Add((MonoBehaviour)b);
			}
			callMessage(b, "OnEnable", null, false);
		}

		// One frame in Unity's order.
		public static void frame() {
			Time.beginFrame(frameStep);
			Input.beginFrame();
			fixedAccumulator += Time.deltaTime;
			while(fixedAccumulator >= Time.fixedDeltaTime - 1e-6) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				callAll("FixedUpdate");
				PhysicsWorld.step(Time.fixedDeltaTime);
				resumeCoroutines(typeof(WaitForFixedUpdate));
				Time.inFixedStep = false;
			}
			Network.update();
			runInvocations();
			callAll("Update");
			resumeCoroutines(null);
			callAll("LateUpdate");
			GUI.beginFrame();
			callAll("OnGUI");
			GUI.endFrame();
			resumeCoroutines(typeof(WaitForEndOfFrame));
			endFrame();
		}

		public static void run(float seconds) {
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / frameStep));
			for(int i = 0; i < frames && !quitRequested; i++) frame();
		}

		static void endFrame() {
			for(int i = timedDestroys.Count - 1; i >= 0; i--) {
				if(timedDestroys[i].Key <= Time.time) {
					pendingDestroys.Add(timedDestroys[i].Value);
					timedDestroys.RemoveAt(i);
				}
			}
			Object[] destroying = pendingDestroys.ToArray();
			pendingDestroys.Clear();
			foreach(Object o in destroying) destroyNow(o);
			coroutines.RemoveAll(c => c.done);
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(o => o.destroyed);
			if(pendingScene != null) {
				string scene = pendingScene;
				AsyncOperation operation = pendingOperation;
				pendingScene = null;
				pendingOperation = null;
				loadScene(scene);
				if(operation != null) operation.isDone = true;
			}
			Input.endFrame();
			PlayerPrefs.flush();
			if(frameEnded != null) frameEnded();
		}

		static void runStarts() {
			foreach(MonoBehaviour b in startQueue.ToArray()) {
				if(b.destroyed || started.Contains(b)) {
					startQueue.Remove(b);
				} else if(b.isEnabled && b.gameObject.activeInHierarchy) {
					startQueue.Remove(b);
					started.Add(b);
					callMessage(b, "Start", null, false);
				}
			}
		}

		// Start comes first for the behaviours enabled since the last phase.
		static void callAll(string message) {
			runStarts();
			foreach(MonoBehaviour b in behaviours.ToArray()) {
				if(b.destroyed || !b.isEnabled || !started.Contains(b) || !b.gameObject.activeInHierarchy) continue;
				callMessage(b, message, null, false);
			}
		}

		static MethodInfo findMethod(Type type, string name) {
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if(methods.TryGetValue(key, out found)) return found;
			for(Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
				foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(m.Name == name && m.GetParameters().Length <= 1) {
						found = m;
						if(m.GetParameters().Length == 0) break;
					}
				}
			}
			methods[key] = found;
			return found;
		}

		// Calls a message on one component (public or private, with or without its one argument).
		internal static bool callMessage(Component c, string name, object value, bool withArgument) {
			MethodInfo m = findMethod(c.GetType(), name);
			if(m == null) return false;
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { withArgument ? value : null };
			object result = null;
			try {
				result = m.Invoke(c, args);
			} catch(TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			} catch(ArgumentException e) {
				Debug.LogException(e);
			}
			if(result is IEnumerator && c is MonoBehaviour) startCoroutine((MonoBehaviour)c, (IEnumerator)result);
			return true;
		}

		internal static object invokeMethod(Component c, string name, object value) {
			MethodInfo m = findMethod(c.GetType(), name);
			if(m == null) {
				Debug.LogError("Trying to invoke method " + c.GetType().Name + "." + name + " couldn't be called.");
				return null;
			}
			try {
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			} catch(TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine(owner, routine);
			if(routine == null) {
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			step(co);
			return co;
		}

		static void step(Coroutine co) {
			co.waitingFor = null;
			bool more = false;
			try {
				more = co.routine.MoveNext();
			} catch(Exception e) {
				Debug.LogException(e);
			}
			if(!more) {
				co.done = true;
				return;
			}
			co.resumeFrame = Time.frameCount + 1;
			object current = co.routine.Current;
			if(current is WaitForSeconds) {
				co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
			} else if(current is IEnumerator) {
				current = startCoroutine(co.owner, (IEnumerator)current);
			}
			co.waitingFor = current;
		}

		static void resumeCoroutines(Type phase) {
			foreach(Coroutine co in coroutines.ToArray()) {
				if(co.done) continue;
				if(co.owner == null || !co.owner.gameObject.activeInHierarchy) {
					co.done = true;
					continue;
				}
				object w = co.waitingFor;
				Type waitType = w is WaitForFixedUpdate || w is WaitForEndOfFrame ? w.GetType() : null;
				if(waitType != phase) continue;
				if(phase == null && Time.frameCount < co.resumeFrame) continue;
				if(w is WaitForSeconds && Time.time < co.resumeTime) continue;
				if(w is Coroutine && !((Coroutine)w).done) continue;
				if(w is AsyncOperation && !((AsyncOperation)w).isDone) continue;
				step(co);
			}
		}

		internal static void stopCoroutines(MonoBehaviour owner, IEnumerator routine, string methodName) {
			foreach(Coroutine co in coroutines) {
				if(co.owner != owner) continue;
				if(routine != null && co.routine != routine) continue;
				if(methodName != null && !co.routine.GetType().Name.Contains("<" + methodName + ">")) continue;
				co.done = true;
			}
		}

		internal static void invoke(MonoBehaviour owner, string method, float time, float repeat) {
			invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void cancelInvoke(MonoBehaviour owner, string method) {
			invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool isInvoking(MonoBehaviour owner, string method) {
			return invocations.Exists(i => i.owner == owner && i.method == method);
		}

		static void runInvocations() {
			foreach(Invocation i in invocations.ToArray()) {
				if(i.due > Time.time || !invocations.Contains(i)) continue;
				if(i.repeat > 0f) i.due += i.repeat;
				else invocations.Remove(i);
				if(i.owner == null) {
					invocations.Remove(i);
					continue;
				}
				if(i.owner.gameObject.activeInHierarchy) invokeMethod(i.owner, i.method, null);
			}
		}

		internal static void destroy(Object obj, float t) {
			if(obj == null) return;
			if(t > 0f) {
				timedDestroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
			} else if(!obj.destroyPending) {
				obj.destroyPending = true;
				pendingDestroys.Add(obj);
			}
		}

		internal static void destroyNow(Object obj) {
			if(ReferenceEquals(obj, null) || obj.destroyed) return;
			if(obj is GameObject) {
				GameObject go = (GameObject)obj;
				List<GameObject> tree = treeOf(go);
				if(go.activeInHierarchy) activationChanged(go, false);
				foreach(GameObject g in tree) {
					foreach(Component c in g.components.ToArray()) {
						if(c.awakened && c is MonoBehaviour) callMessage(c, "OnDestroy", null, false);
					}
				}
				Transform parent = go.transform.parent;
				if(parent != null) parent.children.Remove(go.transform);
				foreach(GameObject g in tree) {
					foreach(Component c in g.components) forget(c);
					g.destroyed = true;
				}
			} else if(obj is Component) {
				Component c = (Component)obj;
				// Destroying a Transform destroys its whole game object in this stub, whereas
				// Unity refuses and logs an error asking for the game object to be destroyed
				// instead.
				if(c is Transform) {
					destroyNow(c.gameObject);
					return;
				}
				if(c is Behaviour && c.awakened && ((Behaviour)c).isEnabled && c.gameObject.activeInHierarchy) callMessage(c, "OnDisable", null, false);
				if(c.awakened && c is MonoBehaviour) callMessage(c, "OnDestroy", null, false);
				c.gameObject.components.Remove(c);
				forget(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void forget(Component c) {
			c.destroyed = true;
			if(c is MonoBehaviour) {
				stopCoroutines((MonoBehaviour)c, null, null);
				cancelInvoke((MonoBehaviour)c, null);
			}
		}

		// Instantiate: clones the object tree and every component with Unity's copy rules.
		internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation) {
			if(ReferenceEquals(original, null) || original.destroyed) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
			if(source == null) {
				Object copy = original.cloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject root = cloneTree(source, null, map);
			root.name = source.name + "(Clone)";
			root.transform.position = position ?? source.transform.position;
			root.transform.rotation = rotation ?? source.transform.rotation;
			Func<object, object> remap = o => {
				object clone;
				return o != null && map.TryGetValue(o, out clone) ? clone : o;
			};
			foreach(KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map)) {
				if(pair.Key is Component && !(pair.Key is Transform)) copyComponent((Component)pair.Key, (Component)pair.Value, remap);
			}
			foreach(KeyValuePair<object, object> pair in map) {
				if(pair.Value is GameObject) objects.Add((GameObject)pair.Value);
				if(pair.Value is MonoBehaviour) behaviours.Add((MonoBehaviour)pair.Value);
			}
			if(building == 0 && root.activeInHierarchy) activate(root);
			return (Object)map[original];
		}

		static GameObject cloneTree(GameObject source, Transform parent, Dictionary<object, object> map) {
			GameObject go = new GameObject(true);
			go.name = source.name;
			go.layer = source.layer;
			go.tag = source.tag;
			go.active = source.active;
			map[source] = go;
			foreach(Component c in source.components) {
				if(c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.attach(copy);
				map[c] = copy;
			}
			go.transform.copyPose(source.transform);
			if(parent != null) {
				parent.children.Add(go.transform);
				go.transform.setParentOnly(parent);
			}
			foreach(Transform child in source.transform.children) cloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void copyComponent(Component from, Component to, Func<object, object> remap) {
			if(from is Behaviour) ((Behaviour)to).isEnabled = ((Behaviour)from).isEnabled;
			bool script = from is MonoBehaviour;
			for(Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(script ? !serialized(f) : f.IsNotSerialized) continue;
					object value = f.GetValue(from);
					if(script) {
						bool ok;
						value = copyValue(value, f.FieldType, remap, out ok);
						if(!ok) continue;
					} else {
						value = copyEngineValue(value, remap);
					}
					f.SetValue(to, value);
				}
			}
			to.copyFrom(from, remap);
		}

		static bool serialized(FieldInfo f) {
			if(f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		static object copyEngineValue(object value, Func<object, object> remap) {
			if(value is Object) return remap(value);
			if(value is Array && !value.GetType().GetElementType().IsValueType) {
				Array a = (Array)((Array)value).Clone();
				for(int i = 0; i < a.Length; i++) a.SetValue(copyEngineValue(a.GetValue(i), remap), i);
				return a;
			}
			if(value is Array) return ((Array)value).Clone();
			return value;
		}

		// Copies one value as Unity's serializer would; ok is false for a type Unity does not serialize.
		static object copyValue(object value, Type type, Func<object, object> remap, out bool ok) {
			ok = true;
			if(typeof(Object).IsAssignableFrom(type)) return remap(value);
			if(type.IsPrimitive || type.IsEnum || type == typeof(string)) return value;
			if(typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract && !type.IsArray) {
				ok = false;
				return null;
			}
			// Unity does not serialize an array or List whose elements are themselves arrays or
			// Lists, so such a field stays at its default in the clone; here the recursion copies
			// it.
			if(type.IsArray) {
				Type element = type.GetElementType();
				if(value == null) return Array.CreateInstance(element, 0);
				Array source = (Array)value;
				Array copy = Array.CreateInstance(element, source.Length);
				for(int i = 0; i < source.Length; i++) {
					copy.SetValue(copyValue(source.GetValue(i), element, remap, out ok), i);
					if(!ok) return null;
				}
				return copy;
			}
			if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				Type element = type.GetGenericArguments()[0];
				IList copy = (IList)Activator.CreateInstance(type);
				if(value != null) {
					foreach(object item in (IList)value) {
						copy.Add(copyValue(item, element, remap, out ok));
						if(!ok) return null;
					}
				}
				return copy;
			}
			if(type.Namespace == "UnityEngine" && type.IsValueType) return value;
			if(!type.IsDefined(typeof(SerializableAttribute), false) || type.IsGenericType) {
				ok = false;
				return null;
			}
			if(value == null) {
				if(type.IsValueType) return value;
				value = Activator.CreateInstance(type, true);
			}
			object result = type.IsValueType ? value : Activator.CreateInstance(type, true);
			bool engineType = type.Namespace == "UnityEngine";
			for(Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(!engineType && !serialized(f)) continue;
					if(f.IsStatic || f.IsLiteral) continue;
					bool fieldOk;
					// Unity stops following nested serializable classes at a depth limit; this
					// copy follows them to any depth.
					object v = copyValue(f.GetValue(value), f.FieldType, remap, out fieldOk);
					if(fieldOk) f.SetValue(result, v);
				}
			}
			return result;
		}
	}
}
