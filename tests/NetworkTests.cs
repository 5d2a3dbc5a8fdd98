using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
	// Stunt mode over loopback: this test process is one copy of the game, a child process running the
	// host program is the other.
	public class NetworkTests {
		const string toStunt = "press missionButton\npress nextPage\npress mission10\npress selectPlane";

		// The other copy: the built host program with its own data folder and address, fed commands on
		// its standard input; its screens are read from its output. It is killed when disposed.
		class Copy : IDisposable {
			Process process;
			string folder = Path.Combine(Path.GetTempPath(), "game-test-" + Path.GetRandomFileName());
			List<string> lines = new List<string>();
			public string errors = "";

			public Copy(string address, string username) {
				Directory.CreateDirectory(folder);
				File.WriteAllText(Path.Combine(folder, "playerprefs.txt"), "i\tfirstTry\t1\ni\tspecial0\t1\ns\tusername\t" + username + "\n");
				string dotnet = Environment.GetEnvironmentVariable("DOTNET_HOST_PATH");
				ProcessStartInfo start = new ProcessStartInfo(string.IsNullOrEmpty(dotnet) ? "dotnet" : dotnet, "Host.dll");
				start.WorkingDirectory = AppContext.BaseDirectory;
				start.RedirectStandardInput = start.RedirectStandardOutput = start.RedirectStandardError = true;
				start.UseShellExecute = false;
				start.Environment["GAME_PERSISTENT_DATA_PATH"] = folder;
				start.Environment["GAME_NETWORK_ADDRESS"] = address;
				process = Process.Start(start);
				process.OutputDataReceived += (s, e) => { if(e.Data != null) lock(lines) lines.Add(e.Data); };
				process.ErrorDataReceived += (s, e) => { if(e.Data != null && e.Data.StartsWith("Exception")) lock(lines) errors += e.Data + "\n"; };
				process.BeginOutputReadLine();
				process.BeginErrorReadLine();
			}

			int sent;

			// Commands sent and not yet begun (the host echoes each as it begins).
			public int pending {
				get { lock(lines) return sent - lines.FindAll(l => l.StartsWith("> ")).Count; }
			}

			public void send(string commands) {
				sent += commands.Split('\n').Length;
				try {
					process.StandardInput.WriteLine(commands);
					process.StandardInput.Flush();
				} catch(IOException) {
				}
			}

			// The last screen printed in full.
			public string screen() {
				lock(lines) {
					int end = lines.FindLastIndex(l => l.StartsWith("[buttons]"));
					int start = end < 0 ? -1 : lines.FindLastIndex(end, l => l.StartsWith("[screen]"));
					return start < 0 ? "" : string.Join("\n", lines.GetRange(start, end - start + 1));
				}
			}

			// Every distance the lock marker has shown.
			public List<int> distances() {
				List<int> list = new List<int>();
				lock(lines) {
					foreach(string l in lines) {
						Match m = Regex.Match(l, @"^  Distance: (\d+)$");
						if(m.Success) list.Add(int.Parse(m.Groups[1].Value));
					}
				}
				return list;
			}

			public void Dispose() {
				try {
					if(!process.HasExited) process.Kill(true);
					process.WaitForExit(5000);
					Directory.Delete(folder, true);
				} catch(Exception e) when(e is InvalidOperationException || e is IOException) {
				}
			}
		}

		// Runs both copies until done holds or the seconds (of wall clock) run out; the other copy always
		// has its next wait queued, so it runs on without a break.
		static bool until(Copy other, Func<bool> done, double seconds) {
			Stopwatch clock = Stopwatch.StartNew();
			while(clock.Elapsed.TotalSeconds < seconds) {
				if(done()) return true;
				if(other.pending <= 0) other.send("wait 0.2");
				Fresh.play("wait 0.1");
				if(Network.peerType == NetworkPeerType.Disconnected) Thread.Sleep(100);
			}
			return done();
		}

		static void game(string username) {
			Fresh.start();
			PlayerPrefs.SetInt("firstTry", 1);
			PlayerPrefs.SetInt("special0", 1);
			PlayerPrefs.SetString("username", username);
			PlayerPrefs.Save();
			Player.start("preloader");
		}

		// The other player's object in this copy.
		static PlayerViaNet remote() {
			foreach(PlayerViaNet p in UnityEngine.Object.FindObjectsOfType<PlayerViaNet>()) {
				if(!p.isMine) return p;
			}
			return null;
		}

		static int count<T>() where T : UnityEngine.Object {
			return UnityEngine.Object.FindObjectsOfType<T>().Length;
		}

		// Leaves the session; the reset destroys the manager, which closes the discovery sockets.
		static void leave() {
			ServerManager.targetRole = ServerManager.Roles.None;
			if(ServerManager.instance != null) {
				ServerManager.instance.updateRoles();
			}
			ServerManager.Connected = ServerManager.IsServer = false;
			Engine.reset();
		}

		[Fact]
		public void twoCopiesSeeEachOthersPlaneAndNameFollowItAndDropItOnQuitOrLostLink() {
			game("Ann");
			using(Copy bob = new Copy("127.0.0.2", "Bob")) {
				try {
					Fresh.play(toStunt);
					Assert.Contains("nameLabel: Ann", Player.screen());
					Fresh.play("press hostGame\ntilt 0 -0.5\npress playMission");
					Assert.Equal(ServerManager.Roles.Host, ServerManager.targetRole);
					Assert.Equal(NetworkPeerType.Server, Network.peerType);
					Assert.Contains("gameControl", Fresh.screens());
					bob.send(toStunt + "\npress joinGame\ntilt 0 -0.5\npress playMission");

					// Bob's plane model here, at the shared start, with his name on its lock marker and its blip.
					Assert.True(until(bob, () => remote() != null && remote().name == "Bob" && Vector3.Distance(remote().transform.position, Aircraft.activeAircraft.subModel.transform.position) < 60f, 25), "Bob's plane never came: " + bob.screen() + bob.errors);
					PlayerViaNet b = remote();
					Transform model = b.transform.GetChild(0);
					Assert.StartsWith(Aircraft.activeAircraft.subModel.name, model.name);
					Assert.Empty(model.GetComponentsInChildren<Collider>());
					LockObject marker = Array.Find(UnityEngine.Object.FindObjectsOfType<LockObject>(), l => l.target == model);
					Assert.Equal("Bob", marker.Name.text);
					Assert.Contains(UnityEngine.Object.FindObjectsOfType<RadarObject>(), r => r.target == model);
					Assert.Single(Network.connections);
					Assert.Equal("127.0.0.2", Network.connections[0].ipAddress);
					Assert.Equal(2, count<PlayerViaNet>());

					// Ann takes off: once past the marker's 100 m, Bob sees her name and her distance growing.
					Fresh.play("throttle 1");
					Assert.True(until(bob, () => bob.screen().Contains("Name: Ann") && bob.distances().Count >= 3 && bob.distances()[bob.distances().Count - 1] > bob.distances()[0] + 20, 15), "Ann's plane did not show there: " + bob.screen() + bob.errors);

					// Then Bob: his plane here leaves the shared start smoothly.
					Vector3 start = b.transform.position;
					bob.send("throttle 1");
					List<float> moves = new List<float>();
					Vector3 last = b.transform.position;
					Engine.frameEnded = () => {
						if(b == null) return;
						if(b.transform.position != last) moves.Add(Vector3.Distance(last, b.transform.position));
						last = b.transform.position;
					};
					try {
						Assert.True(until(bob, () => Vector3.Distance(start, b.transform.position) > 60f, 15), "Bob's plane did not move here");
					} finally {
						Engine.frameEnded = null;
					}
					// It glides between samples in small steps, with no jump of more than a moment's flight.
					Assert.True(moves.TrueForAll(d => d < 12f));
					Assert.True(moves.FindAll(d => d < 1.5f).Count > moves.Count * 2 / 3);

					// The pause menu keeps a shared flight running.
					Main.instance.gameHandler.togglePause();
					Vector3 flying = Aircraft.activeAircraft.transform.position;
					Fresh.play("wait 1");
					Assert.Contains("pauseMenu", Fresh.screens());
					Assert.False(Main.instance.gameHandler.isPaused);
					Assert.True(Vector3.Distance(flying, Aircraft.activeAircraft.transform.position) > 5f);
					Assert.Equal(NetworkPeerType.Server, Network.peerType);

					// Ann quits: the session ends and each copy drops the other's plane.
					Fresh.play("press quitMission");
					Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
					Assert.Equal(0, count<PlayerViaNet>());
					Assert.Equal(0, count<LockObject>());
					Assert.True(until(bob, () => !bob.screen().Contains("Name: Ann"), 10), "Ann's plane stayed there");

					// Ann hosts again and Bob, listening again, comes back.
					Fresh.play("press mission10\npress selectPlane\npress hostGame\npress playMission");
					Assert.Equal(NetworkPeerType.Server, Network.peerType);
					Assert.True(until(bob, () => remote() != null && remote().name == "Bob", 20), "Bob did not come back");

					// Ann quits, then Bob, listening again, crashes and quits too: Ann's next game is hers alone
					// until he chooses to join; then his copy is lost.
					Main.instance.gameHandler.togglePause();
					Fresh.play("press quitMission");
					Assert.True(until(bob, () => !bob.screen().Contains("Name: Ann"), 10), "Ann's plane stayed there");
					bob.send("tilt 0 -0.75\nwait 3\ntilt 0 0\nwait 5");
					Assert.True(until(bob, () => bob.screen().Contains("quitMission"), 20), "Bob did not crash: " + bob.screen());
					bob.send("press quitMission");
					Assert.True(until(bob, () => bob.screen().Contains("missionMenu"), 10), "Bob did not leave: " + bob.screen());
					Fresh.play("press mission10\npress selectPlane\npress hostGame\npress playMission");
					Assert.False(until(bob, () => remote() != null, 5), "Bob joined after he had left");
					bob.send("press mission10\npress selectPlane\npress joinGame\ntilt 0 -0.5\npress playMission");
					Assert.True(until(bob, () => remote() != null && remote().name == "Bob", 20), "Bob did not join");
					bob.Dispose();
					Assert.True(until(bob, () => remote() == null && Network.connections.Length == 0, 10), "Bob's plane stayed after his copy was gone");
					Assert.Equal(1, count<PlayerViaNet>());
					Assert.Empty(Engine.errors);
					Assert.Equal("", bob.errors);
				} finally {
					leave();
				}
			}
		}

		[Fact]
		public void aRoleChangeDropsTheSessionBeforeTheNewOneStarts() {
			game("Ann");
			try {
				Fresh.play(toStunt + "\npress hostGame\ntilt 0 -0.5\npress playMission");
				Assert.Equal(NetworkPeerType.Server, Network.peerType);
				Assert.True(ServerManager.Connected);
				Assert.Equal(1, count<PlayerViaNet>());
				Assert.True(UnityEngine.Object.FindObjectOfType<PlayerViaNet>().isMine);

				ServerManager.targetRole = ServerManager.Roles.Member;
				ServerManager.instance.updateRoles();
				Fresh.play("wait 0.1");
				Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
				Assert.False(ServerManager.Connected);
				Assert.False(ServerManager.IsServer);
				Assert.Equal(0, count<PlayerViaNet>());

				ServerManager.targetRole = ServerManager.Roles.Host;
				ServerManager.instance.updateRoles();
				Fresh.play("wait 0.1");
				Assert.Equal(NetworkPeerType.Server, Network.peerType);
				Assert.Equal(1, count<PlayerViaNet>());
				Assert.Empty(Engine.errors);
			} finally {
				leave();
			}
		}

		[Fact]
		public void playingAloneStartsNoSessionAndThePauseMenuPauses() {
			game("Ann");
			try {
				Fresh.play(toStunt + "\npress playAlone\ntilt 0 -0.5\npress playMission");
				Assert.Equal(ServerManager.Roles.None, ServerManager.targetRole);
				Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
				Assert.Equal(0, count<PlayerViaNet>());
				Main.instance.gameHandler.togglePause();
				Assert.True(Main.instance.gameHandler.isPaused);
				Assert.Equal("Ann", GameData.username);
			} finally {
				leave();
			}
		}

		// A remote player's object as PlayerViaNet receives it, with samples fed as the network would.
		static PlayerViaNet remoteAt(params float[] times) {
			PlayerViaNet p = null;
			Engine.build(() => {
				p = Build.node<PlayerViaNet>("remote", null);
				p.netView = Build.add<NetworkView>(p.gameObject);
				p.netView.observed = p;
			});
			foreach(float t in times) sample(p, t);
			return p;
		}

		// A sample at sender time t, at x = 100 + 100 (t - 10).
		static void sample(PlayerViaNet p, float t) {
			BitStream stream = new BitStream();
			stream.isWriting = true;
			Vector3 pos = new Vector3(100f + 100f * (t - 10f), 0f, 0f);
			Quaternion rot = Quaternion.identity;
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			stream.Serialize(ref t);
			stream.isWriting = false;
			typeof(PlayerViaNet).GetMethod("OnSerializeNetworkView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(p, new object[] { stream, new NetworkMessageInfo() });
		}

		static float target(PlayerViaNet p) {
			return Fresh.field<float>(p, "prevTimestamp");
		}

		[Fact]
		public void aRemotePlaneStartsAfterAFifthOfASecondAndTakesSamplesInsideTheWindow() {
			Fresh.start();
			ServerManager.Connected = true;
			try {
				PlayerViaNet p = remoteAt(10f, 10.1f);
				Engine.frame();
				Assert.Equal(Vector3.zero, p.transform.position);
				sample(p, 10.3f);
				sample(p, 10.5f);
				Engine.frame();
				Assert.Equal(100f, p.transform.position.x, 3);
				// 10.1 is too close to 10.0; the search goes on to the next sample, 10.3.
				Engine.frame();
				Assert.Equal(10.3f, target(p), 3);
				Engine.run(0.24f);
				Assert.InRange(p.transform.position.x, 120f, 130f);

				// Four queued: the first within the window is taken; five queued: it is passed over.
				PlayerViaNet four = remoteAt(10f, 10.3f, 10.35f, 10.4f, 10.45f);
				PlayerViaNet five = remoteAt(10f, 10.3f, 10.35f, 10.4f, 10.45f, 10.5f);
				// More than a second later is out of the window: the plane stays on its first sample.
				PlayerViaNet late = remoteAt(10f, 11.5f, 11.6f);
				Engine.frame();
				Engine.frame();
				Assert.Equal(10.3f, target(four), 3);
				Assert.Equal(10.35f, target(five), 3);
				Assert.Equal(10f, target(late), 3);
				Engine.run(1f);
				Assert.Equal(100f, late.transform.position.x, 3);

				// The session gone, every remote plane removes itself.
				ServerManager.Connected = false;
				Engine.frame();
				Assert.Equal(0, count<PlayerViaNet>());
			} finally {
				ServerManager.Connected = false;
			}
		}
	}
}
