// Each test starts from a cleared engine with its own empty data folder.
using System.IO;
using UnityEngine;

namespace Tests {
	public static class Fresh {
		public static string start() {
			Debug.logEnabled = false;
			Engine.reset();
			AVOpenIAB.reset();
			AVAdMobManager.reset();
			AVAdColony.reset();
			AVEveryPlay.reset();
			GoogleAnalyticsV3.hits.Clear();
			string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			Application.persistentDataPath = folder;
			Application.dataPath = Path.Combine(folder, "Assets");
			return folder;
		}
	}
}
