// What the Unity player does for the game here: loads the first scene, runs frames, feeds the typed
// commands to the input and the buttons, and shows the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host {
	public static class Player {
		// Frames run after each command, so the screen shows its result (pages and panels slide in).
		const float settle = 0.5f;

		// Builds the scene (preloader or tools) and runs it until the game has finished loading.
		public static void start(string scene) {
			Engine.reset();
			Scenes.register();
			Engine.loadScene(scene);
			for(int i = 0; i < 5000 && loading(); i++) Engine.frame();
			Engine.run(settle);
		}

		static bool loading() {
			return Engine.loadedScene == "preloader" || UnityEngine.Object.FindObjectOfType<MainLoader>() != null;
		}

		static float number(string[] words, int index) {
			return float.Parse(words[index], CultureInfo.InvariantCulture);
		}

		// Runs one command; returns what it has to say (empty when it went through).
		public static string command(string line) {
			string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0) return "";
			string rest = line.Trim().Substring(words[0].Length).Trim();
			try {
				switch(words[0]) {
				case "press":
				case "hold":
				case "release":
					tk2dButton button = findButton(rest);
					if(button == null) {
						if(words[0] == "press" && GUI.drawn.Contains("button: " + rest)) {
							GUI.press(rest);
							break;
						}
						return "no button '" + rest + "' on the screen";
					}
					if(words[0] == "press") button.press();
					else if(words[0] == "hold") button.hold();
					else button.release();
					break;
				case "tilt":
					Input.acceleration = new Vector3(number(words, 1), number(words, 2), Input.acceleration.z);
					break;
				case "throttle":
					tk2dUIScrollbar bar = UnityEngine.Object.FindObjectOfType<tk2dUIScrollbar>();
					if(bar == null) return "no throttle on the screen";
					bar.Value = Mathf.Clamp01(number(words, 1));
					break;
				case "drag":
					drag(number(words, 1), number(words, 2), number(words, 3), number(words, 4));
					break;
				case "swipe":
					float dx = words[1] == "left" ? -1f : 1f;
					drag(Screen.width * 0.5f - dx * 200f, Screen.height * 0.5f, dx * 400f, 0f);
					break;
				case "key":
					if(words[1] != "escape") return "unknown key '" + words[1] + "'";
					Input.pressKey(KeyCode.Escape);
					break;
				case "wait":
					Engine.run(number(words, 1));
					return "";
				case "call":
					return call(words[1], words[2]);
				case "show":
					return "";
				case "quit":
					Application.Quit();
					return "";
				default:
					return "unknown command '" + words[0] + "'";
				}
			} catch(Exception e) when(e is FormatException || e is IndexOutOfRangeException) {
				return "usage: " + words[0] + " needs its values";
			}
			Engine.run(settle);
			return "";
		}

		// A finger moves from (x, y) by (dx, dy) over five frames.
		static void drag(float x, float y, float dx, float dy) {
			const int steps = 5;
			Vector2 step = new Vector2(dx / steps, dy / steps);
			for(int i = 0; i <= steps + 1; i++) {
				Touch t = new Touch();
				t.fingerId = 0;
				t.position = new Vector2(x, y) + step * Mathf.Min(i, steps);
				t.deltaPosition = i == 0 || i > steps ? Vector2.zero : step;
				t.deltaTime = Engine.frameStep;
				t.phase = i == 0 ? TouchPhase.Began : i > steps ? TouchPhase.Ended : TouchPhase.Moved;
				Input.queueTouches(new Touch[] { t });
			}
			while(Input.touchesPending) Engine.frame();
		}

		// As an editor button does: calls the method on the first active object of that name.
		static string call(string objectName, string method) {
			GameObject go = GameObject.Find(objectName);
			if(go == null) return "no object '" + objectName + "'";
			foreach(MonoBehaviour b in go.GetComponents<MonoBehaviour>()) {
				System.Reflection.MethodInfo m = b.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
				if(m != null && m.GetParameters().Length == 0) {
					m.Invoke(b, null);
					Engine.run(settle);
					return "";
				}
			}
			return "no method '" + method + "' on '" + objectName + "'";
		}

		static string buttonName(tk2dButton b) {
			ButtonSignal signal = b.GetComponent<ButtonSignal>();
			return signal != null && !string.IsNullOrEmpty(signal.ID) ? signal.ID : b.name;
		}

		// Inside the UI camera's view (everything counts as seen when there is no UI camera).
		static bool onScreen(tk2dCamera ui, Component c) {
			if(ui == null) return true;
			Vector3 v = ui.ScreenCamera.WorldToViewportPoint(c.transform.position);
			return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
		}

		// A touch on the button reaches it: a ray from the UI camera through it meets no collider the
		// camera sees on the way (a panel laid over it), as the touch toolkit casts it.
		static bool reached(tk2dCamera ui, Component c) {
			if(ui == null) return true;
			Camera cam = ui.ScreenCamera;
			Vector3 forward = cam.transform.forward;
			float depth = Vector3.Dot(c.transform.position - cam.transform.position, forward);
			RaycastHit hit;
			return !Physics.Raycast(c.transform.position - forward * depth, forward, out hit, depth, cam.cullingMask) || hit.transform.IsChildOf(c.transform);
		}

		static List<tk2dButton> buttons() {
			tk2dCamera ui = UnityEngine.Object.FindObjectOfType<tk2dCamera>();
			List<tk2dButton> list = new List<tk2dButton>();
			foreach(tk2dButton b in UnityEngine.Object.FindObjectsOfType<tk2dButton>()) {
				if(b.isActiveAndEnabled && onScreen(ui, b) && reached(ui, b)) list.Add(b);
			}
			return list;
		}

		// Buttons by name; a name that stands more than once is told apart as NAME#2, NAME#3...
		static List<KeyValuePair<string, tk2dButton>> named() {
			List<KeyValuePair<string, tk2dButton>> list = new List<KeyValuePair<string, tk2dButton>>();
			Dictionary<string, int> seen = new Dictionary<string, int>();
			foreach(tk2dButton b in buttons()) {
				string name = buttonName(b);
				int count;
				seen.TryGetValue(name, out count);
				seen[name] = ++count;
				list.Add(new KeyValuePair<string, tk2dButton>(count == 1 ? name : name + "#" + count, b));
			}
			return list;
		}

		public static tk2dButton findButton(string name) {
			foreach(KeyValuePair<string, tk2dButton> pair in named()) {
				if(pair.Key == name) return pair.Value;
			}
			return null;
		}

		// The screen: the active UI screens, their visible texts and the buttons that can be pressed.
		public static string screen() {
			StringBuilder text = new StringBuilder();
			List<string> screens = new List<string>();
			UIManager ui = UnityEngine.Object.FindObjectOfType<UIManager>();
			if(ui != null) {
				foreach(System.Reflection.FieldInfo f in typeof(UIManager).GetFields()) {
					object v = f.GetValue(ui);
					GameObject go = v is Component ? ((Component)v).gameObject : v as GameObject;
					if(go != null && go.activeInHierarchy && f.Name != "UICam") screens.Add(f.Name);
				}
			} else {
				screens.Add(Engine.loadedScene);
			}
			text.Append("[screen] ").Append(string.Join(", ", screens)).Append('\n');
			tk2dCamera camera = UnityEngine.Object.FindObjectOfType<tk2dCamera>();
			foreach(tk2dTextMesh t in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>()) {
				if(t.text.Length > 0 && t.color.a > 0f && onScreen(camera, t)) text.Append("  ").Append(t.name).Append(": ").Append(t.text.Replace("\n", " / ")).Append('\n');
			}
			foreach(string drawn in GUI.drawn) text.Append("  gui ").Append(drawn).Append('\n');
			List<string> names = new List<string>();
			foreach(KeyValuePair<string, tk2dButton> pair in named()) names.Add(pair.Key);
			foreach(string drawn in GUI.drawn) {
				if(drawn.StartsWith("button: ")) names.Add(drawn.Substring(8));
			}
			text.Append("[buttons] ").Append(string.Join(", ", names));
			return text.ToString();
		}
	}
}
