// Stand-in for UnityEngine.Debug: the log goes to standard error; exceptions are kept in Engine.errors.
using System;

namespace UnityEngine {
	public static class Debug {
		// Off: the log is dropped (the tests switch it off to keep their output short).
		public static bool logEnabled = true;

		static void write(string kind, object message) {
			if(logEnabled) Console.Error.WriteLine(kind + message);
		}

		public static void Log(object message) { write("", message); }
		public static void Log(object message, Object context) { write("", message); }
		public static void LogWarning(object message) { write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { write("Warning: ", message); }
		public static void LogError(object message) { write("Error: ", message); }
		public static void LogError(object message, Object context) { write("Error: ", message); }

		public static void LogException(Exception exception) {
			Engine.errors.Add(exception.ToString());
			write("Exception: ", exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
