// Each test starts from a cleared engine with its own empty data folder.
using System.IO;
using Host;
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

		// The game started as the host starts it, over saved values given as "key=number" pairs.
		public static void game(params string[] saved) {
			start();
			foreach(string pair in saved) {
				string[] kv = pair.Split('=');
				PlayerPrefs.SetInt(kv[0], int.Parse(kv[1]));
			}
			PlayerPrefs.Save();
			Player.start("preloader");
		}

		// As a phone with more than two cores runs it: on a machine with two or fewer the preloader
		// picks low quality, which drops the decor, the effects and recording; that is overruled here.
		public static void highQuality(System.Action start) {
			Engine.frameEnded = () => { if(Engine.loadedScene == "game") GameData.lowQuality = false; };
			try {
				start();
			} finally {
				Engine.frameEnded = null;
			}
		}

		// Host commands, one a line; each must go through.
		public static void play(string commands) {
			foreach(string line in commands.Split('\n')) {
				string reply = Player.command(line);
				if(reply.Length > 0) throw new System.InvalidOperationException(line + ": " + reply);
			}
		}

		// The active screens: the first line of the host's screen.
		public static string screens() {
			string screen = Player.screen();
			return screen.Substring(0, screen.IndexOf('\n'));
		}

		public static T field<T>(object target, string name) {
			return (T)Build.get(target, name);
		}
	}
}
