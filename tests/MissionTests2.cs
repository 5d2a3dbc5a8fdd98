/*
 * Flies races, destroy missions, formation, follow and the dead-stick landing through the host's
 * commands, checking each mission's rules on the way. startIn writes the save itself and walks the
 * menus. steer and throttle turn a target point or speed into commands, and flyRace, attack, douse
 * and keepSlot call them once per step while the gameControl screen is open, stopping once a
 * completed or failed screen replaces it. Three static fields outlive a test: lastThrottle, which
 * startIn resets; firing, which attack resets; and radio, which the formation test clears first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
	// Races, destroy missions, formation, follow and the fly-through, flown with the host's commands
	// as a player flies them: each step tilts toward what the screen shows.
	public class MissionTests2 {
		/// <summary>
		/// A run on the runway and a pull-up, with no time-boost press.
		/// </summary>
		const string takeOff = "throttle 1\nwait 7.5\ntilt 0 -0.7\nwait 1";

		static Aircraft plane {
			get { return Aircraft.activeAircraft; }
		}

		static MissionObject mission {
			get { return Main.instance.gameHandler.activeMission; }
		}

		/// <summary>
		/// True while the flight screen is open, and false once the completed or failed screen has
		/// replaced it.
		/// </summary>
		static bool flying {
			get { return Fresh.screens().Contains("gameControl"); }
		}

		/// <summary>
		/// Invariant culture keeps a dot as the decimal mark in the commands.
		/// </summary>
		static string say(string format, params object[] values) {
			return string.Format(CultureInfo.InvariantCulture, format, values);
		}

		// A mission from the missions menu in the hangar's first plane (or the one pressed),
		// calibrated at -0.5 and started.
		static void start(int id, params string[] saved) {
			startIn(id, "", saved);
		}

		/// <summary>
		/// Each saved value is parsed as an int, so every pair must read key=integer; a pair
		/// without '=' throws. The script always turns to the next page, so id must be a tile
		/// there, and special0=1 lifts that page's lock. An empty planeButton keeps the hangar's
		/// first plane.
		/// </summary>
		static void startIn(int id, string planeButton, params string[] saved) {
			Fresh.start();
			// No special offer counting down.
			PlayerPrefs.SetString("offerTime", "-1");
			List<string> values = new List<string> { "firstTry=1", "special0=1" };
			values.AddRange(saved);
			foreach(string pair in values) PlayerPrefs.SetInt(pair.Split('=')[0], int.Parse(pair.Split('=')[1]));
			PlayerPrefs.Save();
			Player.start("preloader");
			// A new game does not hold the last test's throttle, so the first throttle call must
			// send its command.
			lastThrottle = -1f;
			Fresh.play("press missionButton\npress nextPage\npress mission" + id + "\npress initHangar" + (planeButton.Length > 0 ? "\npress " + planeButton : "") + "\npress selectPlane\ntilt 0 -0.5\npress playMission");
		}

		static void waitFor(Func<bool> condition, float seconds) {
			// Waits in 0.1-second steps until the condition holds, or about seconds at most. It
			// returns quietly either way, so callers check afterwards.
			for(float t = 0f; t < seconds && !condition(); t += 0.1f) Fresh.play("wait 0.1");
		}

		// One tilt toward a point: bank by the bearing, pitch by the climb angle.
		static void steer(Vector3 target) {
			Vector3 to = target - plane.transform.position;
			// Pitch is -1.5 times the climb angle: a point 200 up and 1000 away is 11.3 degrees
			// up, so -17, nose up.
			steer(target, -1.5f * Mathf.Atan2(to.y, new Vector3(to.x, 0f, to.z).magnitude) * Mathf.Rad2Deg);
		}

		// Pitch in degrees, nose down positive; tilt y -0.5 holds it, so it is never asked for 0.
		static void steer(Vector3 target, float pitch) {
			Vector3 to = target - plane.transform.position;
			Vector3 flat = new Vector3(to.x, 0f, to.z);
			Vector3 heading = plane.transform.forward;
			heading.y = 0f;
			// The signed angle between the level heading and the level direction to the target:
			// the cross product's y is positive when the target is to the right.
			float bearing = Vector3.Angle(heading, flat) * Mathf.Sign(Vector3.Cross(heading, flat).y);
			// At most 30 degrees either way, and never under 1.5. A requested 0 therefore becomes
			// 1.5, tilt y -0.5 + 1.5 / 90 = -0.483.
			pitch = Mathf.Clamp(pitch, -30f, 30f);
			if(Mathf.Abs(pitch) < 1.5f) pitch = pitch < 0f ? -1.5f : 1.5f;
			// The bank is the bearing over 40 times the plane's turnSpeedAirAngleMax, clamped to
			// ±1. For a plane whose value is 1, a 20-degree bearing gives 0.5.
			Fresh.play(say("tilt {0:F3} {1:F3}", Mathf.Clamp(bearing / (40f * plane.turnSpeedAirAngleMax), -1f, 1f), -0.5f + pitch / 90f));
		}

		static float lastThrottle = -1f;

		static void throttle(float value) {
			// Rounded to steps of 0.05, so 0.537 becomes 0.55.
			value = Mathf.Round(Mathf.Clamp01(value) * 20f) / 20f;
			// The same value twice sends nothing, so loops can call this on every step without
			// adding commands.
			if(value == lastThrottle) return;
			lastThrottle = value;
			Fresh.play(say("throttle {0:F2}", value));
		}

		static void throttleFor(float speed) {
			// Maps a speed linearly to throttle: minAirSpeed gives 0, topAirSpeed gives 1, and
			// speeds outside are clamped.
			throttle((speed - plane.minAirSpeed) / (plane.topAirSpeed - plane.minAirSpeed));
		}

		// The completed screen: after its pause the stars come one at a time, then stay.
		static void starsOneByOne(int stars) {
			MissionCompleted done = Main.instance.missionCompleted;
			// Waits up to 6 seconds for the display, then a quarter second so each check falls
			// between two stars.
			waitFor(() => done.display.activeSelf, 6f);
			Fresh.play("wait 0.25");
			GameObject[] shown = { done.star1, done.star2, done.star3 };
			// Half a second apart, exactly n stars are lit. With two stars it checks 0, 1 and 2
			// lit, then that two stay lit.
			for(int n = 0; n <= stars; n++) {
				for(int i = 0; i < 3; i++) Assert.Equal(i < n, shown[i].activeSelf);
				Fresh.play("wait 0.5");
			}
			for(int i = 0; i < 3; i++) Assert.Equal(i < stars, shown[i].activeSelf);
		}

		// Races.

		static RaceMission race {
			get { return (RaceMission)mission; }
		}

		static RaceGuide nextRing() {
			// The first ring not destroyed and still to be passed, or null once all are passed.
			return race.guides.Find(g => g != null && g.needPass);
		}

		static int place() {
			// The first character of the position text as a number: 4th gives 4.
			return int.Parse(Main.instance.controls.racePosText.text.Substring(0, 1));
		}

		// Flies ring to ring (posts at 150 above the ground) until the race ends; to hold a place it
		// paces on the position text. Returns the places shown on the way.
		static List<string> flyRace(int hold) {
			List<string> places = new List<string> { Main.instance.controls.racePosText.text };
			for(int i = 0; i < 600 && flying && nextRing() != null; i++) {
				Vector3 at = nextRing().transform.position;
				// Posts stand on the ground, so they are flown past at 150 up rather than at their
				// centre.
				if(nextRing() is RaceGuidePost) at.y = 150f;
				// With hold above 0 it paces: full speed when behind the place, minimum when ahead
				// of it, and the AI path's target speed when on it. hold 0 never paces.
				if(hold > 0) throttleFor(place() > hold ? plane.topAirSpeed : place() < hold ? plane.minAirSpeed : race.paths[0].targetSpeed);
				// The throttle command may have ended the flight, so it is checked again.
				if(flying) steer(at);
				// Only changes are recorded, so the list reads the places in the order they were
				// shown.
				if(places[places.Count - 1] != Main.instance.controls.racePosText.text) places.Add(Main.instance.controls.racePosText.text);
			}
			return places;
		}

		[Fact]
		public void theRingRaceIsWonFromLastPlaceOnTheRingsTheOthersFly() {
			start(3);
			AVAdMobManager.makeInterstitialAvailable();
			// Nine rings chained in order, each with its number and the next ring, and each
			// standing where its path point is.
			Assert.Equal(9, race.guides.Count);
			for(int i = 1; i < race.guides.Count; i++) {
				Assert.Equal(i, race.guides[i - 1].pos);
				Assert.Same(race.guides[i], race.guides[i - 1].nextGuide);
				Assert.True((race.paths[i].transform.position - race.guides[i].transform.position).magnitude < 0.01f);
				if(race.guides[i].transform.rotation == race.guides[i - 1].transform.rotation) Assert.Equal(race.ringDistance, (race.guides[i].transform.position - race.guides[i - 1].transform.position).magnitude, 1);
				// Across a turn the path between two rings is still ringDistance long, so the straight gap is no longer.
				else Assert.True((race.guides[i].transform.position - race.guides[i - 1].transform.position).magnitude <= race.ringDistance);
			}
			Assert.True(race.guides[0].display.activeSelf && race.guides[0].needPass);

			Fresh.play("throttle 1");
			// Starting last, the plane passes every other plane on the way, with no place skipped.
			Assert.Equal(new List<string> { "4th", "3rd", "2nd", "1st" }, flyRace(0));
			Assert.Contains("missionCompleted", Fresh.screens());
			Assert.Empty(race.finishBeforePlayer);
			// Every AI plane has an intValue of at least 3 at the end.
			foreach(EnemyMover ai in race.AIPlanes) Assert.True(ai.intValue >= 3);
			starsOneByOne(2);
			// Two stars, paying the first and second rewards.
			Assert.Contains("rewardText: +" + (race.rewardStar1 + race.rewardStar2), Player.screen());
			// No rate prompt after this mission, and no interstitial while in-game ads are off.
			Fresh.play("press confirmNextLevel");
			Assert.Contains("missionMenu", Fresh.screens());
			Assert.Equal(0, AVAdMobManager.interstitialsShown);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void thePylonRaceStandsItsPostsOnTheGround() {
			start(11);
			AVAdMobManager.makeInterstitialAvailable();
			foreach(RaceGuide post in race.guides) {
				Assert.IsType<RaceGuidePost>(post);
				RaycastHit ground;
				// Layers 0 and 4 are cast against, from the post's centre down to 5000.
				Assert.True(Physics.Raycast(post.transform.position, Vector3.down, out ground, 5000f, 1 | 1 << 4));
				// The post's bottom, its centre minus half its height, lies on the ground,
				// compared to one decimal.
				Assert.Equal(ground.point.y, post.transform.position.y - post.transform.lossyScale.y * 0.5f, 1);
			}
			Fresh.play("throttle 1");
			flyRace(0);
			Assert.Contains("missionCompleted", Fresh.screens());
			// A mission past the seventh turns the in-game ads on, and the offer time has passed.
			waitFor(() => Main.instance.missionCompleted.display.activeSelf, 6f);
			Fresh.play("press confirmNextLevel");
			Assert.True(GameData.inGameAds);
			Assert.Equal(1, AVAdMobManager.interstitialsShown);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void fourthPlaceFailsTheRaceWithoutRetry() {
			startIn(3, "aircraftButton(Clone)#2", "plane5=1");
			Assert.Equal("Racer", plane.aircraftName);
			// Pacing to hold 4th place, in the Racer from the second hangar button.
			flyRace(4);
			Assert.Equal(3, race.finishBeforePlayer.Count);
			Assert.Contains("failedScreen", Fresh.screens());
			Assert.Contains("reasonText: Finish atleast in 3rd position", Player.screen());
			// A lost race offers restart but no retry.
			Assert.Null(Player.findButton("retryGame"));
			Assert.NotNull(Player.findButton("restart"));
		}

		// Destroy missions.

		static bool firing;

		static void fire(bool on) {
			// Sends hold or release only when the state changes, and only while flying.
			if(on == firing) return;
			firing = on;
			if(flying) Fresh.play((on ? "hold" : "release") + " fire weapon 1");
		}

		static FireTarget nearestTarget() {
			FireTarget best = null;
			foreach(FireTarget t in ((DestroyMission)mission).targets) {
				// Skips destroyed targets and those without health. Squared distances give the
				// same order without square roots.
				if(t != null && t.health > 0 && (best == null || (t.transform.position - plane.transform.position).sqrMagnitude < (best.transform.position - plane.transform.position).sqrMagnitude)) best = t;
			}
			return best;
		}

		// Flies at the nearest target left (low over ground ones, past close planes) and holds the
		// trigger while the weapon has a lock, until done.
		static void attack(Func<bool> done, int steps) {
			// A fresh attack starts with the trigger released.
			firing = false;
			for(int i = 0; i < steps && flying && !done(); i++) {
				FireTarget t = nearestTarget();
				if(t == null) break;
				Vector3 at = t.transform.position;
				// A ground target seen while the plane is low is aimed at 40 above the plane's own
				// height rather than at the target, so the plane stays level instead of diving at
				// it.
				if(at.y < 100f && plane.groundHeight < 120f) at.y = plane.transform.position.y + 40f;
				// An air target closer than 200 is passed by flying straight on.
				if(at.y >= 100f && (at - plane.transform.position).magnitude < 200f) at = plane.transform.position + plane.transform.forward * 500f;
				steer(at);
				fire(plane.weapon1.validTargets.Count > 0);
			}
			// The trigger is released on leaving, whether done, out of steps or not flying.
			fire(false);
		}

		static int left(FireTarget.enemyType kind) {
			DestroyMission m = (DestroyMission)mission;
			// targetUIDs and targetUIDsCount are parallel lists, and a kind no longer in the first
			// counts as 0 left.
			int i = m.targetUIDs.IndexOf(kind);
			return i < 0 ? 0 : m.targetUIDsCount[i];
		}

		[Fact]
		public void theStrikeIsFlownWithTheLockingGunUntilEveryKindOfTargetIsGone() {
			start(6, "inGameAds=1");
			AVAdMobManager.makeInterstitialAvailable();
			Assert.IsType<MachineGun>(plane.weapon1);
			Fresh.play(takeOff);
			// The gun locks onto a target within 10 seconds of the take-off.
			waitFor(() => plane.weapon1.validTargets.Count > 0, 10f);
			Assert.Contains("Distance: Locked", Player.screen());
			// No condition: it flies until no target is left or the flight ends.
			attack(() => false, 400);
			Assert.Contains("missionCompleted", Fresh.screens());
			Assert.Empty(((DestroyMission)mission).targetUIDs);
			Assert.True(plane.armor > 0f);
			starsOneByOne(2);
			Assert.Contains("rewardText: +" + (mission.rewardStar1 + mission.rewardStar2), Player.screen());
			// Completing this mission sets its special flag and starts an offer end in the future,
			// which the missions menu advertises. No interstitial is shown here.
			Assert.True(GameData.special[6]);
			Assert.True(GameData.offerTime > DateTime.Now.Ticks);
			Fresh.play("press confirmNextLevel");
			Assert.Contains("missionMenu", Fresh.screens());
			Assert.Equal(0, AVAdMobManager.interstitialsShown);
			Assert.True(Fresh.field<GameObject>(Main.instance.missionMenu, "offerAdvert").activeSelf);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void targetsAreCountedByKindAndAKindGoesWhenItsLastTargetDoes() {
			start(6);
			Assert.Equal(4, left(FireTarget.enemyType.BasicEnemy));
			Assert.Equal(2, left(FireTarget.enemyType.Building));
			Fresh.play(takeOff);
			attack(() => left(FireTarget.enemyType.Building) < 2, 40);
			// Losing one of the two buildings counts the kind down to 1.
			Assert.Equal(1, left(FireTarget.enemyType.Building));
			attack(() => left(FireTarget.enemyType.Building) == 0, 40);
			Assert.DoesNotContain(FireTarget.enemyType.Building, ((DestroyMission)mission).targetUIDs);
			// The last building removes its kind from both lists, leaving the four basic enemies.
			Assert.Equal(new List<int> { 4 }, ((DestroyMission)mission).targetUIDsCount);
			Assert.True(flying);
		}

		[Fact]
		public void theLockGoesToTheHeavierTargetAndTheFlyingAxeHomesOnIt() {
			// A weapon kept from the ambush's hangar stays chosen where the mission allows it.
			Fresh.game("firstTry=1", "special0=1");
			Fresh.play("press missionButton\npress nextPage\npress mission9\npress initHangar\npress initMainMenu\npress missionButton\npress mission6\npress initHangar\npress selectPlane\ntilt 0 -0.5\npress playMission");
			Assert.IsType<FlyingAxe>(plane.weapon1.projectile);
			Fresh.play(takeOff);
			// Both buildings ahead within range: the weight, nearer and more central, picks one.
			FireTarget[] buildings = { ((DestroyMission)mission).targets[3], ((DestroyMission)mission).targets[4] };
			Transform cam = Main.instance.cam.transform;
			// Waits until both buildings are at least 50 inside the lock range from the camera.
			waitFor(() => Array.TrueForAll(buildings, b => (b.transform.position - cam.position).magnitude < plane.weapon1.lockRange - 50f), 10f);
			Assert.Single(plane.weapon1.validTargets);
			FireTarget locked = plane.weapon1.validTargets[0];
			FireTarget other = locked == buildings[0] ? buildings[1] : buildings[0];
			foreach(FireTarget b in buildings) {
				Vector3 to = b.transform.position - cam.position;
				// Weight is the distance left in the lock range times the cosine off the camera's
				// forward. With a range of 1000, a building 600 away and 10 degrees off weighs 400
				// × 0.985 = 394.
				float weight = (plane.weapon1.lockRange - to.magnitude) * Vector3.Dot(cam.forward, to) / to.magnitude;
				Assert.InRange(b.weight, weight - 3f, weight + 3f);
			}
			Assert.True(locked.weight > other.weight);
			Assert.Contains("Distance: Locked", Player.screen());

			Fresh.play("hold fire weapon 1\nrelease fire weapon 1");
			// One short press launches the axe, locked onto the chosen building.
			FlyingAxe axe = UnityEngine.Object.FindObjectOfType<FlyingAxe>();
			Assert.Same(locked.transform, axe.currentLockTarget);
			float off = Vector3.Angle(axe.rigidbody.velocity, locked.transform.position - axe.transform.position);
			Fresh.play("wait 0.1");
			// Over 0.1 seconds its velocity turns toward the building, or at least no more than
			// half a degree away, at a speed of 250.
			Assert.True(Vector3.Angle(axe.rigidbody.velocity, locked.transform.position - axe.transform.position) <= off + 0.5f);
			Assert.Equal(250f, axe.rigidbody.velocity.magnitude, 1);
			// It destroys the building within 5 seconds, and the plane takes no damage.
			waitFor(() => locked == null, 5f);
			Assert.True(locked == null);
			Assert.Equal(plane.armorMax, plane.armor);
		}

		[Fact]
		public void theGunOverheatsWhenEmptiedAndRechargesWhenIdle() {
			start(6);
			// Climbs for 2 seconds after the take-off, then holds.
			Fresh.play(takeOff + "\ntilt 0 -0.55\nwait 2\ntilt 0 -0.5");
			MachineGun gun = (MachineGun)plane.weapon1;
			CircleProgressbar gauge = Main.instance.controls.weaponIndicator1;
			// Ten rounds a second while held, one back each 0.15 s when let go.
			Fresh.play("hold fire weapon 1\nwait 1");
			int ammo = gun.ammo;
			Assert.InRange(ammo, gun.ammoMax - 16, gun.ammoMax - 14);
			// The gauge shows the ammo left as a fraction of the full load, to three decimals.
			Assert.Equal((float)ammo / gun.ammoMax, gauge.progress, 3);
			Fresh.play("release fire weapon 1\nwait 1");
			Assert.InRange(gun.ammo - ammo, 9, 11);

			Fresh.play("hold fire weapon 1");
			// Held on until the gauge turns to the overheat colour, when the ammo is empty.
			waitFor(() => gauge.color == gun.overheatColor, 12f);
			Assert.Equal(0, gun.ammo);
			int shots = UnityEngine.Object.FindObjectsOfType<Bullet>().Length;
			Fresh.play("wait 2");
			Assert.Equal(0, gun.ammo);
			// Overheated, holding the trigger fires no new bullets, and the gauge refills to
			// between 0.35 and 0.5 in 2 seconds.
			Assert.True(UnityEngine.Object.FindObjectsOfType<Bullet>().Length <= shots);
			Assert.InRange(gauge.progress, 0.35f, 0.5f);
			Fresh.play("wait 3.5");
			// 3.5 seconds later the gun is ready again and partly refilled even with the trigger
			// held. Released, it fills completely in 2 seconds.
			Assert.Same(gun.ammoReadyColor, gauge.color);
			Assert.InRange(gun.ammo, gun.ammoMax - 10, gun.ammoMax - 1);
			Fresh.play("release fire weapon 1\nwait 2");
			Assert.Equal(gun.ammoMax, gun.ammo);
		}

		[Fact]
		public void theBanditOnTheTailShootsThePlayerDownWhoMayRetry() {
			start(6);
			FireTarget bandit = ((DestroyMission)mission).targets[5];
			Assert.False(bandit.gameObject.activeSelf);
			Fresh.play(takeOff);
			// Heads toward a fixed point until the bandit appears, for 100 steps at most.
			for(int i = 0; i < 100 && !bandit.gameObject.activeSelf; i++) steer(new Vector3(11500f, 1500f, -7000f));
			Assert.Contains("radioText: BANDIT ON YOUR TAIL!", Player.screen());
			Vector3 behind = bandit.transform.position - plane.transform.position;
			// The bandit appears more than 200 behind and under 400 away.
			Assert.True(Vector3.Dot(plane.transform.forward, behind) < -200f && behind.magnitude < 400f);

			// Flown slow and straight, without firing back.
			Fresh.play("throttle 0");
			// Pitch 0 is raised to 1.5, so this is nearly level flight straight ahead.
			for(int i = 0; i < 300 && flying; i++) steer(plane.transform.position + plane.transform.forward * 1000f, 0f);
			Assert.Contains("failedScreen", Fresh.screens());
			Assert.Contains("reasonText: Your plane has crashed", Player.screen());
			Assert.Equal(0f, plane.armor);
			// The computer's shots do not hit its own planes.
			foreach(int i in new int[] { 0, 1, 2, 5 }) Assert.Equal(30f, ((DestroyMission)mission).targets[i].health);
			// After 3 seconds, retry restores full armour and starts the plane in the air, at 400
			// or higher.
			Fresh.play("wait 3\npress retryGame");
			Assert.Contains("gameControl", Fresh.screens());
			Assert.Equal(plane.armorMax, plane.armor);
			Assert.True(plane.gameObject.activeSelf);
			Assert.True(plane.transform.position.y >= 400f);
		}

		// Flies at 150 over the nearest fire and holds the action button when it shows and no water
		// falls.
		static void douse(int steps) {
			for(int i = 0; i < steps && flying; i++) {
				FireTarget t = nearestTarget();
				if(t == null) break;
				DistanceBasedWeapon drop = (DistanceBasedWeapon)plane.weapon1;
				// Holds the button only while it is on screen and no water is falling, so a drop
				// already running is not pressed again.
				if(Player.findButton("fire weapon 1") != null && !drop.effect.enableEmission) Fresh.play("hold fire weapon 1");
				steer(new Vector3(t.transform.position.x, 150f, t.transform.position.z));
			}
		}

		[Fact]
		public void theWaterDropPutsOutTheFiresInRangeFromTheActionButton() {
			start(4);
			Assert.Equal("Seaplane", plane.aircraftName);
			Assert.IsType<DistanceBasedWeapon>(plane.weapon1);
			// The drop weapon has no gauge, and its button is hidden until a fire is in reach.
			Assert.False(Main.instance.controls.weaponIndicator1.gameObject.activeSelf);
			Assert.Null(Player.findButton("fire weapon 1"));
			Fresh.play(takeOff);
			Vector3 fire = nearestTarget().transform.position;
			// Flies toward the nearest fire at 150 up until the button appears.
			for(int i = 0; i < 400 && Player.findButton("fire weapon 1") == null; i++) steer(new Vector3(fire.x, 150f, fire.z));
			// The fire found within 250 horizontally when the button appeared.
			FireTarget first = ((DestroyMission)mission).targets.Find(t => new Vector2(t.transform.position.x - plane.transform.position.x, t.transform.position.z - plane.transform.position.z).magnitude <= 250f);
			Assert.NotNull(first);
			Assert.Contains("actionText: Drop / Water", Player.screen());
			Fresh.play("hold fire weapon 1");
			// The drop cuts the fire's health below 6 at once and puts it out within 3 seconds,
			// with the bomb-drop sound.
			Assert.True(first.health < 6f);
			waitFor(() => first.health <= 0f, 3f);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioObject>(), a => a.clip == AudioManager.manager.bombDrop);
			douse(200);
			Assert.Contains("missionCompleted", Fresh.screens());
			Assert.Empty(Engine.errors);
		}

		// Formation and follow.

		static FormationFlyingMission show {
			get { return (FormationFlyingMission)mission; }
		}

		/// <summary>
		/// The radio lines seen while holding the slot. It is static, so each test that reads it
		/// clears it first.
		/// </summary>
		static HashSet<string> radio = new HashSet<string>();

		// Holds the slot: steers at a point ahead of it and sets the speed by how far ahead it is.
		// Returns the formations flown.
		static List<string> keepSlot(int steps) {
			List<string> formations = new List<string>();
			for(int i = 0; i < steps && flying; i++) {
				if(!formations.Contains(show.activeFormation.formationName)) formations.Add(show.activeFormation.formationName);
				radio.Add(Main.instance.controls.radioText.text);
				Vector3 forward = show.activeFormation.transform.forward;
				Vector3 slot = show.playerSlot.position;
				// Base speed is 0.54 of top speed, plus half the gap to the slot along the
				// formation's heading, clamped to -25..60. A slot 40 ahead adds 20; one 200 ahead
				// adds the full 60.
				throttleFor(plane.topAirSpeed * 0.54f + Mathf.Clamp(Vector3.Dot(slot - plane.transform.position, forward) * 0.5f, -25f, 60f));
				// Aims 60 past the slot along the formation's heading, so the plane settles in the
				// slot rather than circling it.
				steer(slot + forward * 60f);
			}
			return formations;
		}

		[Fact]
		public void theFormationsAreHeldSlotBySlotToTheLast() {
			start(5);
			radio.Clear();
			// Twelve steps to settle in before the wingmen are checked.
			keepSlot(12);
			// A wingman trails its place by one speed-length, as the player's slot does.
			for(int i = 0; i < show.formationMember; i++) {
				Assert.Same(show.activeFormation.positions[i], show.members[i].follow);
				Vector3 trail = show.members[i].follow.position - show.activeFormation.transform.forward * plane.topAirSpeed * 0.54f;
				Assert.True((show.members[i].transform.position - trail).magnitude < 15f);
			}
			// Up to 300 more steps fly the four formations in this order until the mission ends.
			Assert.Equal(new List<string> { "V", "Diamond", "Wedge", "Ladder" }, keepSlot(300));
			Assert.Contains("STAY IN THE FORMATION FOR 1", radio);
			Assert.Contains("GOOD JOB! DIAMOND, NOW!", radio);
			Assert.Contains("GOOD JOB! LADDER, NOW!", radio);
			Assert.Contains("missionCompleted", Fresh.screens());
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void theCourierIsCaughtInRangeThenTheRatePromptAndTheInterstitialFollow() {
			// Started at high quality.
			Fresh.highQuality(() => start(7, "inGameAds=1"));
			AVAdMobManager.makeInterstitialAvailable();
			FollowMission follow = (FollowMission)mission;
			Fresh.play("throttle 1");
			float distance = 0f;
			for(int i = 0; i < 200 && flying; i++) {
				distance = (follow.followObject.transform.position - plane.transform.position).magnitude;
				steer(follow.followObject.transform.position);
			}
			// The distance last measured is still above the minimum range, and the plane has
			// closed in since then.
			Assert.True(distance > follow.minRange);
			Assert.True((follow.followObject.transform.position - plane.transform.position).magnitude < distance);
			Assert.Contains("missionCompleted", Fresh.screens());
			starsOneByOne(2);
			int reward = follow.rewardStar1 + follow.rewardStar2;
			Assert.Contains("rewardText: +" + reward, Player.screen());
			Assert.Equal(reward, GameData.currency);
			// First and second stars are saved under mission 7's keys.
			Assert.Equal(1, PlayerPrefs.GetInt("star17"));
			Assert.Equal(1, PlayerPrefs.GetInt("star27"));

			Fresh.play("press confirmNextLevel");
			Assert.Contains("enjoyText: Are you enjoying the game?", Player.screen());
			Fresh.play("press enjoyGame");
			Assert.Contains("rateText: Would you rate us?", Player.screen());
			Fresh.play("press confirmRate");
			Assert.Contains("rateEndText: Thank you!", Player.screen());
			// The interstitial waits until the rate prompt is done, and rating saves haveRated.
			Assert.Equal(0, AVAdMobManager.interstitialsShown);
			Fresh.play("press rateDone");
			Assert.Contains("missionMenu", Fresh.screens());
			Assert.Equal(1, AVAdMobManager.interstitialsShown);
			Assert.Equal(1, PlayerPrefs.GetInt("haveRated"));

			// Once rated, a phone with more than two cores is not asked again.
			Fresh.play("press mission7\npress initHangar\npress selectPlane\ntilt 0 -0.5\npress playMission\nthrottle 1");
			follow = (FollowMission)mission;
			for(int i = 0; i < 200 && flying; i++) steer(follow.followObject.transform.position);
			waitFor(() => Main.instance.missionCompleted.display.activeSelf, 6f);
			Fresh.play("press confirmNextLevel");
			Assert.Contains("missionMenu", Fresh.screens());
			Assert.Empty(Engine.errors);
		}

		// The fly-through.

		[Fact]
		public void theDeadStickLandingEndsWithTheFlyThrough() {
			start(12);
			LandingMission stick = (LandingMission)mission;
			FlyThrough camera = stick.flyThrough;
			Assert.False(camera.customObjects.activeSelf);
			Fresh.play("throttle 1");
			Vector3 failure = stick.checkpoints[0].transform.position;
			for(int i = 0; i < 200 && !plane.engineFail; i++) steer(failure);
			Assert.Contains("radioText: ENGINE FAILURE! FIND A PLACE TO LAND", Player.screen());
			// A point 800 up and 10000 back, from which the approach starts.
			Vector3 approach = new Vector3(0f, 800f, -10000f);
			for(int i = 0; i < 200 && (plane.transform.position - approach).magnitude > 200f; i++) steer(approach);
			// With the engine gone the plane sinks 20 a second when level, so the speed sets where it lands.
			Vector3 touchdown = new Vector3(0f, 5.5f, -6300f);
			for(int i = 0; i < 200 && !plane.onGround; i++) {
				// Seconds until the plane reaches touchdown height at 20 a second: from 600 up it
				// is (600 - 5.5) / 20 = 29.7.
				float sinking = (plane.transform.position.y - touchdown.y) / 20f;
				float distance = new Vector2(touchdown.x - plane.transform.position.x, touchdown.z - plane.transform.position.z).magnitude;
				// The speed that covers the remaining distance in that time: 3000 away gives about
				// 101.
				throttleFor(distance / sinking);
				// When that speed is under the minimum, it noses down 20 degrees to lose height
				// faster. Otherwise pitch 0 is raised to 1.5.
				steer(touchdown, distance / sinking < plane.minAirSpeed ? 20f : 0f);
			}
			Assert.Equal("runway Harbor Field", plane.currentLandArea.name);
			Fresh.play("throttle 0");
			waitFor(() => !flying, 10f);
			Assert.Contains("missionCompleted", Fresh.screens());
			Assert.Equal(plane.armorMax, plane.armor);

			Assert.Same(camera.cam, Main.instance.cam.transform.parent);
			Assert.True(camera.customObjects.activeSelf);
			// The fly-through moves the plane kinematically.
			Assert.True(plane.rigidbody.isKinematic);
			Vector3 line = (camera.climbPos.position - camera.initPos.position).normalized;
			// The plane lies on the line from initPos toward climbPos, within 0.1.
			Assert.True(Vector3.Cross(line, plane.transform.position - camera.initPos.position).magnitude < 0.1f);
			Fresh.play("wait 10");
			// Ten seconds later it is above climbPos, pitched as climbPos is, to whole degrees.
			Assert.True(plane.transform.position.y > camera.climbPos.position.y);
			Assert.Equal(camera.climbPos.rotation.eulerAngles.x, plane.transform.eulerAngles.x, 0);
		}
	}
}
