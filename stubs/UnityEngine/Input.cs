// Stand-in for UnityEngine.Input: the host sets the device's acceleration, touches and keys.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input {
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		static Queue<Touch[]> touchFrames = new Queue<Touch[]>();
		static Touch[] currentTouches = new Touch[0];

		/// <summary>
		/// Unlike Unity, where acceleration is a read-only property read from the device, here it
		/// is a plain field that stays (0, 0, -1) until the host writes it.
		/// </summary>
		public static Vector3 acceleration = new Vector3(0f, 0f, -1f);

		public static Touch[] touches {
			get { return currentTouches; }
		}

		public static int touchCount {
			get { return currentTouches.Length; }
		}

		public static Touch GetTouch(int index) {
			return currentTouches[index];
		}

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}

		// Host: a key pressed in the next frame.
		public static void pressKey(KeyCode key) {
			keysNext.Add(key);
		}

		// Host: the touches of the coming frames, one array a frame.
		public static void queueTouches(Touch[] frameTouches) {
			touchFrames.Enqueue(frameTouches);
		}

		public static bool touchesPending {
			get { return touchFrames.Count > 0; }
		}

		internal static void beginFrame() {
			keysDown = keysNext;
			keysNext = new HashSet<KeyCode>();
			currentTouches = touchFrames.Count > 0 ? touchFrames.Dequeue() : new Touch[0];
		}

		internal static void endFrame() {
			keysDown.Clear();
		}

		internal static void reset() {
			keysDown.Clear();
			keysNext.Clear();
			touchFrames.Clear();
			currentTouches = new Touch[0];
			acceleration = new Vector3(0f, 0f, -1f);
		}
	}
}
