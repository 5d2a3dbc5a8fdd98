/*
 * Runs the game scene at high quality from saved preferences and checks the world's animated parts
 * against values recomputed from SunHandler's tables and curves, the aircraft's speeds and the
 * recorder state. setTime forces a time of day the way a mission does. Tests reach the premission
 * through toPremission and then replay the takeoff steps, so later checks depend on the plane
 * being airborne or the mission running.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
	// The world's moving parts, the day cycle, the aircraft effects and the record UI in the game scene.
	public class WorldTests {
		const string toPremission = "press missionButton\npress mission0\npress selectPlane";
		/// <summary>
		/// Takeoff appends a tilt, mission start, full throttle, 7.5 seconds of roll and a steeper
		/// tilt to the premission path.
		/// </summary>
		const string takeOff = toPremission + "\ntilt 0 -0.5\npress playMission\nthrottle 1\nwait 7.5\ntilt 0 -0.7";

		static void game(params string[] saved) {
			Fresh.highQuality(() => Fresh.game(saved));
		}

		static void near(Color expected, Color actual) {
			Assert.True(Mathf.Abs(expected.r - actual.r) < 1e-3f && Mathf.Abs(expected.g - actual.g) < 1e-3f && Mathf.Abs(expected.b - actual.b) < 1e-3f && Mathf.Abs(expected.a - actual.a) < 1e-3f, "expected " + expected + ", got " + actual);
		}

		static T[] all<T>() where T : Component {
			return Object.FindObjectsOfType<T>();
		}

		// Light, ambient, fog, day and night sky: each slot's entry blended toward the next by the part
		// of the slot gone.
		static void blended(SunHandler sun, int slot) {
			// Slots are quarters of the day, and the last slot wraps to the first. At time 0.603,
			// slot 2 blends toward slot 3 by (0.603 - 0.5) / 0.25 = 0.412.
			int next = (slot + 1) % 4;
			float part = (sun.timeOfTheDay - 0.25f * slot) / 0.25f;
			near(Color.Lerp(sun.lights[slot], sun.lights[next], part), sun.GetComponent<Light>().color);
			near(Color.Lerp(sun.ambients[slot], sun.ambients[next], part), RenderSettings.ambientLight);
			near(Color.Lerp(sun.skies[slot], sun.skies[next], part), Main.instance.cam.curveWorld._V_CW_Fog_Color_GLOBAL);
			near(Color.Lerp(sun.daySkyColor[slot], sun.daySkyColor[next], part), sun.daySky.GetColor("_Color"));
			near(Color.Lerp(sun.nightSkyColor[slot], sun.nightSkyColor[next], part), sun.nightSky.GetColor("_Color"));
		}

		// The light aims at the camera; the sun and the moon sit 3 units from it at their curves' angles
		// (a fraction of a half turn), the flare at the far clip plane behind the sun.
		static void placed(SunHandler sun) {
			Camera cam = Main.instance.cam.camera;
			Vector3 at = cam.transform.position;
			// Curve values are fractions of π, so a value of 0.5 puts a body straight above the
			// camera and 1 puts it on the camera's negative x side.
			float sunAngle = sun.sunPosition.Evaluate(sun.timeOfTheDay) * Mathf.PI, moonAngle = sun.moonPosition.Evaluate(sun.timeOfTheDay) * Mathf.PI;
			Vector3 toSun = new Vector3(Mathf.Cos(sunAngle), Mathf.Sin(sunAngle), 0f);
			Assert.True(Vector3.Angle(at - sun.transform.position, sun.transform.forward) < 0.1f);
			Assert.True((at + toSun * 3f - sun.sun.position).magnitude < 1e-3f);
			Assert.True((at + new Vector3(Mathf.Cos(moonAngle), Mathf.Sin(moonAngle), 0f) * 3f - sun.moon.position).magnitude < 1e-3f);
			Assert.True((at + toSun * cam.farClipPlane - sun.flare.position).magnitude < 0.1f);
		}

		// As a mission sets the time of the day.
		static void setTime(float time) {
			Main.instance.sun.timeOfTheDay = time;
			Main.instance.sun.init();
		}

		[Fact]
		public void theDayCycleBlendsEachSlotIntoTheNextWrapsAndTheTimeToggleHoldsIt() {
			game("firstTry=1");
			Fresh.play(toPremission);
			SunHandler sun = Main.instance.sun;
			setTime(0.6f);
			Fresh.play("wait 1");
			// One second advances the time by 0.003 before the mission starts.
			Assert.InRange(sun.timeOfTheDay, 0.6029f, 0.6031f);
			blended(sun, 2);
			placed(sun);
			setTime(0.9f);
			Fresh.play("wait 1");
			blended(sun, 3);
			setTime(0.999f);
			Fresh.play("wait 1");
			// 0.999 plus 0.003 passes 1 and wraps to about 0.002, which must fall in slot 0.
			Assert.InRange(sun.timeOfTheDay, 0.0005f, 0.003f);
			blended(sun, 0);
			placed(sun);

			// Once the mission runs, toggleTime freezes the clock. Pressing it again resumes at
			// about 0.03 per second, ten times the premission rate.
			Fresh.play("tilt 0 -0.5\npress playMission\npress toggleTime");
			float time = sun.timeOfTheDay;
			Fresh.play("wait 1");
			Assert.Equal(time, sun.timeOfTheDay);
			Fresh.play("press toggleTime\nwait 1");
			Assert.InRange(sun.timeOfTheDay - time, 0.029f, 0.031f);
			blended(sun, 0);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void atNightTheLighthouseTurnsItsLightAndShootingStarsFallAndGo() {
			game("firstTry=1");
			Fresh.play(toPremission);
			LightHouse tower = all<LightHouse>()[0];
			// The light starts off and stays off at 0.6; by 0.7 it is on.
			Assert.False(tower.light.gameObject.activeSelf);
			setTime(0.6f);
			Fresh.play("wait 1");
			Assert.False(tower.light.gameObject.activeSelf);
			setTime(0.7f);
			Fresh.play("wait 1");
			Assert.True(tower.light.gameObject.activeSelf);
			Assert.True(tower.renderer.isVisible);
			float yaw = tower.light.eulerAngles.y;
			Fresh.play("wait 1");
			// The light turns 30 degrees per second, and DeltaAngle handles the wrap past 360.
			Assert.Equal(30f, Mathf.DeltaAngle(yaw, tower.light.eulerAngles.y), 0);

			ShootingStarScript star = null;
			// Runs the engine one second at a time, for up to 60 seconds, until a shooting star is
			// found under the sky object.
			for(int i = 0; i < 60 && star == null; i++) {
				Engine.run(1f);
				star = Main.instance.sun.sky.GetComponentInChildren<ShootingStarScript>();
			}
			Assert.NotNull(star);
			Vector3 at = star.transform.localPosition;
			Fresh.play("wait 0.1");
			Assert.True(star.transform.localPosition.y < at.y);
			Fresh.play("wait 4");
			// A destroyed Unity object compares equal to null, so this checks that the star was
			// removed within 4 seconds.
			Assert.True(star == null);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void inAFreeFlightTheWorldsPartsMove() {
			game("firstTry=1");
			Fresh.play(toPremission);
			Transform cam = Main.instance.cam.transform;
			Billboard palm = all<Billboard>().OrderBy(b => (b.transform.position - cam.position).magnitude).First();
			Vector3 look = cam.position - palm.transform.position;
			look.y = 0f;
			Assert.True(Vector3.Angle(look, palm.transform.forward) < 0.1f);
			CloudSpawner[] banks = all<CloudSpawner>();
			Assert.Equal(40, all<CloudSpawnBox>()[0].transform.childCount);
			// Exactly one cloud spawner is disabled and holds 8 clouds; the enabled spawners hold
			// none.
			Assert.Equal(new int[] { 8 }, banks.Where(b => !b.enabled).Select(b => b.transform.childCount));
			Assert.All(banks.Where(b => b.enabled), b => Assert.Equal(0, b.transform.childCount));
			DynamicAudio wind = all<DynamicAudio>()[0];
			// The wind source sits 200 units to the camera's right, scaled by low, which falls
			// from 1 at ground height 0 to 0 at 400. Its pitch is 1 before takeoff and must rise
			// above 1 in flight.
			float low = 1f - Aircraft.activeAircraft.groundHeight / 400f;
			Assert.Equal(cam.position + Vector3.right * 200f * low, wind.transform.position);
			Assert.Equal(1f, wind.GetComponent<AudioSource>().pitch);
			Material sea = all<ScrollTexture>()[0].mat;
			Vector2 offset = sea.mainTextureOffset;
			Dictionary<NPCWalk, Vector3> walkers = all<NPCWalk>().ToDictionary(w => w, w => w.transform.position);
			Windmill[] mills = all<Windmill>();
			float[] blades = mills.Select(m => m.windmillBase.localEulerAngles.z).ToArray();

			// Skipping the premission part and its newline replays only the takeoff steps, since
			// the premission was already reached.
			Fresh.play(takeOff.Substring(toPremission.Length + 1) + "\nwait 3");
			Aircraft plane = Aircraft.activeAircraft;
			Assert.False(plane.onGround);
			Assert.InRange(sea.mainTextureOffset.y - offset.y, 0.2f, 0.3f);
			Assert.True(wind.GetComponent<AudioSource>().pitch > 1f);
			Assert.True(mills.Where((m, i) => m.windmillBase.localEulerAngles.z != blades[i]).Any());
			foreach(KeyValuePair<NPCWalk, Vector3> w in walkers) {
				Assert.NotEqual(w.Value, w.Key.transform.position);
				// Each walker must have moved yet stay on its circle: its distance from its centre
				// equals its radius to two decimal places.
				Assert.Equal(Fresh.field<float>(w.Key, "radius"), (w.Key.transform.position - Fresh.field<Vector3>(w.Key, "center")).magnitude, 2);
			}
			Assert.Equal(3, all<NPCWalk>().Count(w => w.name == "Sailboat(Clone)"));
			ParticleSystem birds = all<BirdHandler>()[0].GetComponent<ParticleSystem>();
			Assert.Equal(9, birds.emitted);
			Assert.True(birds.transform.position.y >= 1000f);
			Assert.Equal(2 + 6, all<PickupSpawner>()[0].GetComponentsInChildren<CubePickUp>().Length);
			Assert.All(all<TrailHandler>(), t => Assert.True(t.GetComponent<TrailRenderer>().time > 0f));

			Transform prop = plane.GetComponentInChildren<Propeller>().transform;
			float angle = prop.localEulerAngles.z;
			Engine.frame();
			// The propeller turns 700 degrees per second plus up to 1500 more in proportion to
			// speed. At top speed that is 2200 per second, multiplied by this frame's deltaTime.
			Assert.Equal((700f + plane.speed / plane.topAirSpeed * 1500f) * Time.deltaTime, Mathf.DeltaAngle(angle, prop.localEulerAngles.z), 0);

			// The sailboats' life is two minutes; new ones come in their place.
			Fresh.play("wait 130");
			Assert.Equal(3, all<NPCWalk>().Count(w => w.name == "Sailboat(Clone)"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void aJetsFlameAndTrailsFollowItsSpeedItsFlaresSparksGoByTheirTimerAndAPickUpExplodes() {
			// The extra saved entries and the mission 5 hangar path lead to the Jet Fighter, which
			// is checked below.
			game("firstTry=1", "special2=1", "plane10=1");
			Fresh.play("press missionButton\npress nextPage\npress mission5\npress initHangar\npress aircraftButton(Clone)#4\npress selectPlane\ntilt 0 -0.5\npress playMission\nthrottle 1");
			Aircraft plane = Aircraft.activeAircraft;
			Assert.Equal("Jet Fighter", plane.aircraftName);
			Transform flame = plane.GetComponentInChildren<JetFlame>().transform;
			TrailHandler[] trails = plane.GetComponentsInChildren<TrailHandler>();
			// Below 60% of top speed, the flame keeps scale 1 and the trails have zero time.
			Assert.True(plane.speed < plane.topAirSpeed * 0.6f);
			Assert.Equal(1f, flame.localScale.x);
			Assert.All(trails, t => Assert.Equal(0f, t.GetComponent<TrailRenderer>().time));

			Fresh.play("hold fire weapon 1\nrelease fire weapon 1");
			Assert.NotEmpty(all<Bullet>());
			Fresh.play("wait 3.5");
			// After 3.5 seconds at full throttle, the jet holds exactly its top speed and the
			// flame has widened to about 1.5.
			Assert.Equal(plane.topAirSpeed, plane.speed);
			Assert.InRange(flame.localScale.x, 1.5f, 1.6f);
			float roll = flame.localEulerAngles.z;
			Engine.frame();
			Assert.NotEqual(roll, flame.localEulerAngles.z);
			// Trail time grows with speed above 60% of top speed. At a velocity of exactly
			// topAirSpeed it is 0.2 × 0.4 / boostPower, which is 0.08 when boostPower is 1.
			float trail = 0.2f * (plane.rigidbody.velocity.magnitude - plane.topAirSpeed * 0.6f) / (plane.topAirSpeed * plane.boostPower);
			Assert.All(trails, t => Assert.Equal(trail, t.GetComponent<TrailRenderer>().time, 3));

			// A flare that runs out of life leaves a spark, which its timer removes a second later.
			for(int i = 0; i < 300 && all<DestroyTimer>().Length == 0; i++) Engine.frame();
			DestroyTimer spark = all<DestroyTimer>()[0];
			Assert.Equal("Spark(Clone)", spark.name);
			Fresh.play("wait 0.9");
			Assert.True(spark != null);
			Fresh.play("wait 0.2");
			Assert.True(spark == null);

			// Flown into a coin cube: coins, and its copy explodes when the cube goes.
			CubePickUp cube = all<PickupSpawner>()[0].GetComponentsInChildren<CubePickUp>().OrderBy(c => (c.transform.position - plane.transform.position).magnitude).First();
			int coins = GameData.currency, explosions = MeshExploder.explosions;
			Vector3 at = plane.transform.position = cube.transform.position;
			Engine.frame();
			ExplodeObject copy = all<ExplodeObject>().Single();
			Assert.Equal(at, copy.transform.position);
			Assert.Same(cube.GetComponent<MeshFilter>().sharedMesh, copy.GetComponent<MeshFilter>().sharedMesh);
			Assert.Equal(coins + 25, GameData.currency);
			MeshExploder pieces = copy.GetComponent<MeshExploder>();
			Assert.False(pieces.exploded);
			Fresh.play("wait 0.2");
			Assert.True(cube == null && copy == null);
			Assert.True(pieces.exploded);
			// Within 0.2 seconds both the cube and its copy are destroyed, the copy has exploded,
			// and the static explosion count has risen by one.
			Assert.Equal(explosions + 1, MeshExploder.explosions);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void theRecordUiRecordsStopsAndUploadsAndTheUiAnimationsRun() {
			game("firstTry=1");
			Fresh.play(toPremission);
			Transform play = Player.findButton("playMission").transform;
			Vector3 scale = play.localScale;
			Fresh.play("wait 0.1");
			Assert.NotEqual(scale, play.localScale);
			// The play button pulses: within 0.1 seconds its scale changes but stays between 1 and
			// 1.1.
			Assert.InRange(play.localScale.x, 1f, 1.1f);
			Assert.DoesNotContain("tipText", Player.screen());
			// The help tip appears after 2.4 seconds, is partly faded one second later and is gone
			// one second after that.
			Fresh.play("press help\nwait 2.4");
			Assert.Contains("tipText: Tilt the phone", Player.screen());
			Fresh.play("wait 1");
			tk2dTextMesh tip = GameObject.Find("tipText").GetComponent<tk2dTextMesh>();
			Assert.InRange(tip.color.a, 0.01f, 0.99f);
			Fresh.play("wait 1");
			Assert.DoesNotContain("tipText", Player.screen());

			Fresh.play("tilt 0 -0.5\npress playMission");
			Transform sweep = GameObject.Find("radarSweep").transform;
			float angle = sweep.localEulerAngles.z;
			Fresh.play("wait 0.5");
			// The radar sweep turns -45 degrees in half a second, which is 90 degrees per second.
			Assert.Equal(-45f, Mathf.DeltaAngle(angle, sweep.localEulerAngles.z), 0);
			recordHandler recorder = Main.instance._UIManager.recordUI;
			tk2dSprite blip = Fresh.field<tk2dSprite>(recorder, "blipSprite");
			GameObject share = Fresh.field<GameObject>(recorder, "recordUI");
			Assert.Contains("recordUI", Fresh.screens());
			Assert.False(blip.gameObject.activeSelf);
			Fresh.play("press recordHandler");
			Assert.True(AVEveryPlay.isRecording && recorder.recordMode);
			Assert.True(blip.gameObject.activeSelf);
			// While recording, the blip's alpha follows PingPong of the current time over a
			// one-second range.
			Assert.Equal(Mathf.PingPong(Time.time, 1f), blip.color.a, 3);
			Fresh.play("press recordHandler");
			Assert.False(AVEveryPlay.isRecording || recorder.recordMode);
			Assert.False(blip.gameObject.activeSelf);
			Assert.True(share.activeSelf);
			Fresh.play("press watchReplay\npress uploadVideo");
			Assert.Equal(1, AVEveryPlay.shows);
			Assert.Equal(1, AVEveryPlay.uploads);
			// Watching and uploading each reach the recording service once, and the upload carries
			// the Trainer's name as airplane_name.
			Assert.Equal("Trainer", AVEveryPlay.metaData["airplane_name"]);
			Assert.False(share.activeSelf);
			Assert.Empty(Engine.errors);
		}
	}
}
