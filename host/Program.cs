// The start: builds the first scene and runs the typed commands, printing the screen after each.
using System;

namespace Host {
	class Program {
		static void Main(string[] args) {
			Player.start(args.Length > 0 ? args[0] : "preloader");
			Console.WriteLine(Player.screen());
			string line;
			while(!UnityEngine.Engine.quitRequested && (line = Console.ReadLine()) != null) {
				if(line.Trim().Length == 0) continue;
				Console.WriteLine("> " + line.Trim());
				string reply = Player.command(line);
				if(reply.Length > 0) Console.WriteLine(reply);
				if(UnityEngine.Engine.quitRequested) break;
				Console.WriteLine(Player.screen());
			}
			UnityEngine.PlayerPrefs.Save();
		}
	}
}
