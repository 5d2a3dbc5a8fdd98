// The scene builders: what the game's scenes and prefabs hold, with the inspector values set.
using UnityEngine;

namespace Host {
	public static partial class Scenes {
		public static void register() {
			Engine.registerScene("preloader", preloader);
			Engine.registerScene("game", game);
			Engine.registerScene("tools", tools);
		}
	}
}
