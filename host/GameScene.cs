// The preloader and game scenes, and the prefabs the game scene's loader creates: audio, camera and
// Main with its own prefabs (the UI and the content come from Ui and Content).
using UnityEngine;
using VacuumShaders.CurvedWorld;

namespace Host {
	public static partial class Scenes {
		/// <summary>
		/// Built on the first entry into the game scene and kept afterwards, so every later load
		/// reuses the same prefabs.
		/// </summary>
		static MainLoader loaderTemplate;

		/// <summary>
		/// The Preloader child gets its hint texts, its messages and its two text objects through
		/// Build.set by field name, so each name must match a field of PreloaderScript.
		/// </summary>
		static void preloader() {
			GameObject scene = Build.obj("PreloaderScene", null);
			Build.add<PreloaderScene>(scene);
			PreloaderScript script = Build.add<PreloaderScript>(Build.obj("Preloader", scene.transform));
			Build.set(script, "textList", new string[] { "Tilt your phone to steer.", "Land gently with the gear down.", "Earn stars to open new missions." });
			Build.set(script, "textTooLong", new string[] { "Almost there...", "Warming up the engines..." });
			Build.set(script, "loadingText", Build.text("loadingText", script.transform, "Please wait..."));
			Build.set(script, "plusOne", Build.text("plusOne", script.transform, "+1"));
			Build.add<Camera>(Build.obj("Camera", scene.transform)).orthographic = true;
		}

		static void game() {
			// The project's collision matrix: the player's aircraft and its skydiver pass through each other.
			Physics.IgnoreLayerCollision(11, 11);
			Content.layerCollisions();
			// The null check lets the prefab build run once; Content, Ui and Main are then not
			// rebuilt on later loads.
			if(loaderTemplate == null) Engine.build(buildPrefabs);
			// The scene gets a copy, so the template stays unchanged for the next load; while a
			// MainLoader exists, Player.start keeps running frames.
			Object.Instantiate(loaderTemplate).name = "MainLoader";
		}

		/// <summary>
		/// Content is built first because both the UI and Main take their pieces from it.
		/// </summary>
		static void buildPrefabs() {
			Content content = Content.build();
			loaderTemplate = Build.prefab<MainLoader>("MainLoaderTemplate");
			loaderTemplate.AudioManagerPrefab = audioManager();
			loaderTemplate.UImanagerPrefab = Ui.build(content);
			loaderTemplate.GameHandlerPrefab = content.gameHandler;
			loaderTemplate.MainCameraPrefab = gameCamera();
			loaderTemplate.HangarPrefab = content.hangar;
			loaderTemplate.MainPrefab = main(content);
			// An empty array, so there is no object for the loader to activate.
			Build.set(loaderTemplate, "activationList", new GameObject[0]);
		}

		static AudioManager audioManager() {
			AudioManager audio = Build.prefab<AudioManager>("AudioManager");
			audio.mainAudio = Build.add<AudioSource>(audio.gameObject);
			audio.mainAudio.loop = true;
			AudioObject sound = Build.prefab<AudioObject>("AudioObject");
			sound.source = Build.add<AudioSource>(sound.gameObject);
			sound.source.playOnAwake = false;
			audio.audioObject = sound;
			// Two slots, both left null.
			audio.damaged = new AudioClip[2];
			return Build.blanks(audio);
		}

		static GameCamera gameCamera() {
			GameCamera cam = Build.prefab<GameCamera>("MainCamera");
			cam.tag = "MainCamera";
			Camera c = Build.add<Camera>(cam.gameObject);
			c.farClipPlane = 15000f;
			cam.curveWorld = Build.node<CurvedWorld_GlobalController>("CurvedWorld", cam.transform);
			return Build.blanks(cam);
		}

		/// <summary>
		/// The art object is made under Engine.prefabs at the origin, and T is added to it, so the
		/// component sits on the mesh object.
		/// </summary>
		static T withMesh<T>(string name) where T : Component {
			return Build.add<T>(Content.art(name, Engine.prefabs, Vector3.zero));
		}

		static Main main(Content content) {
			Main main = Build.prefab<Main>("Main");
			Build.add<JRPluginsHandler>(main.gameObject);
			ServerManager server = Build.add<ServerManager>(main.gameObject);
			PlayerViaNet player = Build.prefab<PlayerViaNet>("PlayerViaNet");
			player.netView = Build.add<NetworkView>(player.gameObject);
			player.netView.observed = player;
			Build.set(server, "playerViaNet", player);
			Build.set(server, "announceAddress", "127.0.0.1");
			// The first mission, or null when the missions are null or the list is empty (for
			// example, a Length of 0 gives null).
			main.activeMission = content.missions != null && content.missions.Length > 0 ? content.missions[0] : null;

			GameObject gem = withMesh<GemPickup>("Gem").gameObject;
			Content.box(gem, Vector3.one * 40f, true);
			main.gemObject = gem;

			CubePickUp blimp = withMesh<CubePickUp>("Blimp");
			Content.box(blimp.gameObject, new Vector3(40f, 40f, 120f), true);
			Build.add<ExplodeObjectTrigger>(blimp.gameObject);
			// The blimp list holds this single prefab.
			main.blimps = new CubePickUp[] { blimp };

			// The lock marker's distance and name texts start empty and sit, with the icon, under
			// a display child.
			LockObject lockMarker = Build.prefab<LockObject>("LockObject");
			lockMarker.display = Build.obj("display", lockMarker.transform);
			lockMarker.Distance = Build.text("Distance", lockMarker.display.transform, "");
			lockMarker.Name = Build.text("Name", lockMarker.display.transform, "");
			lockMarker.Icon = Build.node<tk2dSprite>("Icon", lockMarker.display.transform);
			main.lockObject = lockMarker;
			RadarObject blip = Build.prefab<RadarObject>("RadarObject");
			blip.icon = Build.node<tk2dSprite>("icon", blip.transform);
			main.radarObject = blip;
			ExplodeObject explode = withMesh<ExplodeObject>("ExplodeObject");
			Build.add<MeshExploder>(explode.gameObject);
			main.explodeObject = explode;
			// A 1x1 texture, so the overlay is not null.
			main.overlayTexture = new Texture2D(1, 1);
			return main;
		}
	}
}
