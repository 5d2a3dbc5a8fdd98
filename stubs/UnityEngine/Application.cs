// Stand-in for UnityEngine.Application: scene loading by name through the host's scene builders,
// the data folders (settable, so each test gets its own) and OpenURL, which only logs the address.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public class AsyncOperation : YieldInstruction {
		public bool isDone;
		public bool allowSceneActivation = true;
		/// <summary>
		/// Here this is only 0 or 1, whereas Unity reports partial values while a scene loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public static class Application {
		static string persistentPath;
		static string assetsPath;
		// Every address OpenURL was asked to open.
		public static List<string> openedURLs = new List<string>();

		static string defaultFolder(string variable, string folder) {
			string path = Environment.GetEnvironmentVariable(variable);
			if(string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "flight-game", folder);
			return path;
		}

		public static string persistentDataPath {
			get {
				if(persistentPath == null) persistentPath = defaultFolder("GAME_PERSISTENT_DATA_PATH", "persistent");
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			set {
				persistentPath = value;
				// A new folder also makes PlayerPrefs reload, whereas Unity's persistentDataPath
				// is read-only.
				PlayerPrefs.reload();
			}
		}

		public static string dataPath {
			get {
				if(assetsPath == null) assetsPath = defaultFolder("GAME_DATA_PATH", "Assets");
				Directory.CreateDirectory(assetsPath);
				return assetsPath;
			}
			set { assetsPath = value; }
		}

		public static string loadedLevelName {
			get { return Engine.loadedScene; }
		}

		public static void LoadLevel(string name) {
			Engine.requestScene(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name) {
			AsyncOperation operation = new AsyncOperation();
			Engine.requestScene(name, operation);
			return operation;
		}

		public static void OpenURL(string url) {
			openedURLs.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit() {
			PlayerPrefs.Save();
			Engine.quitRequested = true;
		}
	}
}
