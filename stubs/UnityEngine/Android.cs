// Stand-in for Unity's Android bridge and the game maker's Java plugin behind it: this machine is no
// phone, so the plugin keeps the notifications it was asked to schedule and answers the version code
// from a setting (the environment variable GAME_VERSION_CODE, else 1).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class AndroidJavaObject : IDisposable {
		protected string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public void Call(string methodName, params object[] args) { }

		public T Call<T>(string methodName, params object[] args) { return default(T); }

		public T GetStatic<T>(string fieldName) {
			if(typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject {
		// alarm id -> the call that scheduled it, with its arguments (the activity left out).
		public static Dictionary<int, object[]> notifications = new Dictionary<int, object[]>();

		public AndroidJavaClass(string className) : base(className) { }

		public void CallStatic(string methodName, params object[] args) {
			if(methodName == "pushNotificationsClear") {
				notifications.Remove((int)args[0]);
			} else if(methodName.EndsWith("Notification") || methodName == "pushNotificationsStart") {
				object[] kept = new object[args.Length];
				kept[0] = methodName;
				Array.Copy(args, 0, kept, 1, args.Length - 1);
				notifications[(int)args[1]] = kept;
			}
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			if(methodName == "getBundleVersion") {
				int code;
				if(!int.TryParse(Environment.GetEnvironmentVariable("GAME_VERSION_CODE"), out code)) code = 1;
				return (T)(object)code;
			}
			return default(T);
		}
	}
}
