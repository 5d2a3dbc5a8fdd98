// Stand-in for Unity's immediate-mode GUI: records the labels and buttons drawn this frame; a button
// the host pressed returns true once.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIStyleState {
		public Color textColor = Color.white;
		public Texture2D background;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
	}

	public class GUISkin : Object {
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle box = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUIStyle textArea = new GUIStyle();
	}

	public static class GUI {
		static List<string> drawing = new List<string>();
		static HashSet<string> pressed = new HashSet<string>();
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		// What OnGUI drew in the last frame: "label: text", "button: text", "field: text", "texture".
		public static List<string> drawn = new List<string>();

		// Host: the GUI button with this label returns true the next time it is drawn.
		public static void press(string label) {
			pressed.Add(label);
		}

		internal static void beginFrame() {
			drawing = new List<string>();
		}

		internal static void endFrame() {
			drawn = drawing;
		}

		public static void Label(Rect position, string text) { drawing.Add("label: " + text); }
		public static void Label(Rect position, string text, GUIStyle style) { drawing.Add("label: " + text); }
		public static void Box(Rect position, string text) { drawing.Add("label: " + text); }

		public static bool Button(Rect position, string text) {
			drawing.Add("button: " + text);
			return pressed.Remove(text);
		}

		public static string TextField(Rect position, string text) {
			drawing.Add("field: " + text);
			return text;
		}

		public static string TextArea(Rect position, string text) {
			drawing.Add("field: " + text);
			return text;
		}

		public static void DrawTexture(Rect position, Texture image) {
			drawing.Add("texture");
		}
	}
}
