// Stand-in for UnityEngine.Time: a fixed frame step of game time, scaled by timeScale.
namespace UnityEngine {
	public static class Time {
		static float scaledDelta;
		static float unscaledDelta;
		internal static bool inFixedStep;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// realtimeSinceStartup is the sum of the frame steps here, the same as unscaledTime,
		/// unlike Unity, which reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }

		public static float deltaTime {
			get { return inFixedStep ? fixedDeltaTime : scaledDelta; }
		}

		public static float unscaledDeltaTime {
			get { return unscaledDelta; }
		}

		internal static void beginFrame(float step) {
			unscaledDelta = step;
			scaledDelta = step * timeScale;
			unscaledTime += step;
			time += scaledDelta;
			frameCount++;
		}

		internal static void reset() {
			timeScale = 1f;
			time = 0f;
			unscaledTime = 0f;
			scaledDelta = 0f;
			unscaledDelta = 0f;
			frameCount = 0;
			inFixedStep = false;
		}
	}
}
