// Stand-in for UnityEngine.Screen and SleepTimeout: a 1280 x 720 landscape screen.
namespace UnityEngine {
	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
