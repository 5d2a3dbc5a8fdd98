/*
 * Flies whole missions as a player would, by sending tilt, throttle, press and wait commands and
 * reading back the aircraft, the active mission and the screen. start builds the save, walks the
 * menus and calibrates. steer and the flyTo overloads turn a target point into one tilt command
 * per step until a condition holds, land builds a glide and roll-out on them, and completed checks
 * the completed screen and the saved stars and coins. The plane and mission properties are read on
 * every use, so they follow whatever is active after a jump, a job or a retry. Every flight needs
 * start first.
 */
using System;
using System.Globalization;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
	// Free flight and its jobs, landing, multiple landing, survive, refuel and the skydiver, each flown
	// to its end with the host's commands as a player flies it, then the rules the missions rest on.
	public class MissionTests1 {
		/// <summary>
		/// Read afresh on each use: after a jump it is the diver's aircraft, after climbing back in
		/// the plane's again.
		/// </summary>
		static Aircraft plane {
			get { return Aircraft.activeAircraft; }
		}

		/// <summary>
		/// The mission flown now. Taking a free-flight job swaps it to the job, and finishing the
		/// job swaps it back to the free mission.
		/// </summary>
		static MissionObject mission {
			get { return Main.instance.gameHandler.activeMission; }
		}

		// From the main menu: the mission's tile (the second page for ids past 2), the plane, calibration.
		// The dice are set where the mission draws its layout (home airport and blimps when the plane is
		// chosen, job airports at the start), so what the world's other random parts draw meanwhile does
		// not move it.
		static void start(int id, string plane, int dice, params string[] saved) {
			// Every saved pair: the two fixed ones first, then the test's own.
			string[] all = new string[saved.Length + 2];
			all[0] = "firstTry=1";
			all[1] = "special2=1";
			saved.CopyTo(all, 2);
			Fresh.game(all);
			// For id 12 the script is press missionButton, nextPage, wait 1, mission12 and
			// initHangar. For id 0 it is just press missionButton and mission0, as that tile opens
			// the hangar without a confirm screen. A non-null plane adds a press on that hangar
			// button.
			Fresh.play("press missionButton" + (id > 2 ? "\npress nextPage\nwait 1" : "") + "\npress mission" + id + (id > 0 ? "\npress initHangar" : "") + (plane != null ? "\npress " + plane : ""));
			UnityEngine.Random.seed = dice;
			// Calibrating at -0.5 makes tilt y -0.5 the held attitude for the rest of the flight,
			// which steer and land count from.
			Fresh.play("press selectPlane\ntilt 0 -0.5");
			UnityEngine.Random.seed = dice;
			Fresh.play("press playMission");
		}

		// Full throttle straight down the runway, pull up, then the time boost.
		static void takeOff() {
			Fresh.play("tilt 0 -0.5\nthrottle 1\nwait 7.5\ntilt 0 -0.7\nwait 2");
			boost();
		}

		static void boost() {
			// Presses only while time runs at normal speed, so calling it again during a boost
			// does not press the button a second time.
			if(Time.timeScale == 1f) Fresh.play("press timeBoost");
		}

		static string number(float v) {
			// Invariant culture keeps a dot as the decimal mark in commands, and at most three
			// decimals are written: -0.26666 becomes -0.267 and 0.5 stays 0.5.
			return v.ToString("0.###", CultureInfo.InvariantCulture);
		}

		static float along(Vector3 from, Vector3 axis) {
			// Signed distance of the plane from a point along an axis. With a unit axis such as a
			// transform's forward it is in world units, negative behind the point.
			return Vector3.Dot(plane.transform.position - from, axis);
		}

		// One tilt toward a point, as a player follows its marker: the heading error banks, the height
		// error pitches.
		static void steer(Vector3 to) {
			Vector3 d = to - plane.transform.position;
			// Heading error times 0.012, clamped to ±0.5: a 30-degree error gives 0.36, and any
			// error past about 42 degrees gives the full 0.5.
			float turn = Mathf.Clamp(Mathf.DeltaAngle(plane.transform.eulerAngles.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg) * 0.012f, -0.5f, 0.5f);
			// Climb angle times 1.5, negated so climbing is negative, clamped to -20..25. The
			// horizontal distance is floored at 1 so a point straight overhead gives a finite
			// angle. For a point 100 up and 1000 away: atan2 is 5.71 degrees, so the pitch is
			// -8.57.
			float pitch = Mathf.Clamp(-Mathf.Atan2(d.y, Mathf.Max(new Vector2(d.x, d.z).magnitude, 1f)) * Mathf.Rad2Deg * 1.5f, -20f, 25f);
			// Keeps every command off the held -0.5, even when the error is tiny: a pitch of 1.2
			// becomes 2, and exactly 0 becomes 2, nose down.
			if(Mathf.Abs(pitch) < 2f) pitch = pitch < 0f ? -2f : 2f;
			// Pitch is added as degrees over 90: -8.57 gives -0.5 - 0.095 = -0.595, nose up.
			Fresh.play("tilt " + number(turn) + " " + number(-0.5f + pitch / 90f));
		}

		// Steers toward a point, looked up again each step as it may move, until done.
		static bool flyTo(Func<Vector3> to, Func<bool> done, int steps) {
			// done is checked before to() on every step. When a target is destroyed on reaching
			// it, the loop therefore stops before reading its transform.
			for(int i = 0; i < steps && !done(); i++) steer(to());
			// Returns the condition's final state, so callers assert it and a run out of steps
			// fails the test.
			return done();
		}

		static bool flyTo(Vector3 to, Func<bool> done) {
			return flyTo(() => to, done, 300);
		}

		static bool flyTo(Component to, Func<bool> done) {
			return flyTo(() => to.transform.position, done, 300);
		}

		// Lines up with the runway from its nearer end, glides down (at full throttle when the engine has
		// failed, as it sinks 20 a second), cuts the throttle over the threshold and rolls to a stop.
		static void land(LandingArea area) {
			// The runway centre and its axis, taken from the spawn point's forward.
			Vector3 c = area.transform.position, axis = area.spawnPoint.forward;
			// If the plane is past the centre along the axis, the axis is reversed. The approach
			// then always runs from negative s toward the centre, from the nearer end.
			if(along(c, axis) > 0f) axis = -axis;
			// The approach gate is 1500 short of the centre and 250 up, and reaching within 250 of
			// it counts.
			Vector3 gate = c - axis * 1500f + Vector3.up * 250f;
			Assert.True(flyTo(gate, () => (plane.transform.position - gate).magnitude < 250f));
			Fresh.play(plane.engineFail ? "throttle 1" : "throttle 0.3");
			// At most 100 steps, ending as soon as the wheels touch.
			for(int i = 0; i < 100 && !plane.onGround; i++) {
				float s = along(c, axis);
				// Until 650 short, it aims 300 ahead on a slope of 0.235, but never past 500 short
				// at 15 up. At s = -1400 it aims at -1100 and 15 + 600 × 0.235 = 156 up; at s =
				// -700 it aims at -500 and 15 up.
				if(s < -650f) {
					float ahead = Mathf.Min(s + 300f, -500f);
					steer(c + axis * ahead + Vector3.up * (15f + (-500f - ahead) * 0.235f));
				} else {
					// Within 650 of the centre: throttle cut, a fixed -0.3 tilt, and a bank of at
					// most ±0.2 toward a point 300 ahead on the centre line.
					Vector3 d = c + axis * (s + 300f) - plane.transform.position;
					float turn = Mathf.DeltaAngle(plane.transform.eulerAngles.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg) * 0.01f;
					Fresh.play("throttle 0\ntilt " + number(Mathf.Clamp(turn, -0.2f, 0.2f)) + " -0.3");
				}
			}
			// Neutral tilt and no throttle, then waits in 0.1-second steps, 10 seconds at most,
			// until the plane stands.
			Fresh.play("throttle 0\ntilt 0 -0.5");
			for(int i = 0; i < 100 && plane.speed > 0f; i++) Fresh.play("wait 0.1");
			// The stop must be on this area exactly, with speed at exactly 0.
			Assert.Same(area, plane.currentLandArea);
			Assert.Equal(0f, plane.speed);
		}

		static int starsShown() {
			MissionCompleted c = Main.instance.missionCompleted;
			return (c.star1.activeSelf ? 1 : 0) + (c.star2.activeSelf ? 1 : 0) + (c.star3.activeSelf ? 1 : 0);
		}

		// The completed screen: after a pause its stars come one at a time, then the reward; all is
		// saved, and its confirm returns to the missions menu, where the tile shows the stars.
		static void completed(int id, int reward, bool second, bool third) {
			Assert.Contains("missionCompleted", Fresh.screens());
			// One star always, plus one each for second and third.
			int stars = 1 + (second ? 1 : 0) + (third ? 1 : 0), shown = 0;
			// The display is still hidden on arrival, which is the pause before the stars.
			Assert.False(Main.instance.missionCompleted.display.activeSelf);
			for(int i = 0; i < 200 && shown < stars; i++) {
				Fresh.play("wait 0.1");
				// Each 0.1-second wait may add at most one star, so a jump from none to two fails
				// here.
				Assert.InRange(starsShown(), shown, shown + 1);
				shown = starsShown();
			}
			Fresh.play("wait 1");
			Assert.Equal(stars, starsShown());
			Assert.Contains("rewardText: +" + reward, Player.screen());
			// Reward is compared with the whole saved currency, so every flight must start from a
			// save with no coins, as start gives.
			Assert.Equal(reward, PlayerPrefs.GetInt("currency"));
			// Keys join the star number and the id: for id 12 they are star112, star212 and
			// star312.
			Assert.Equal(1, PlayerPrefs.GetInt("star1" + id));
			Assert.Equal(second ? 1 : 0, PlayerPrefs.GetInt("star2" + id));
			Assert.Equal(third ? 1 : 0, PlayerPrefs.GetInt("star3" + id));
			Fresh.play("press confirmComplete");
			Assert.Contains("missionMenu", Fresh.screens());
			Assert.Equal(stars, GameData.getStarInLevel(id));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void landingTakesTheCheckpointsInOrderSavesTheRespawnAndEndsStoppedAtTheTarget() {
			start(1, null, 1);
			LandingMission m = (LandingMission)mission;
			// Only the next checkpoint is shown: the second is hidden until the first is taken.
			Assert.False(m.checkpoints[1].gameObject.activeSelf);
			takeOff();
			for(int i = 0; i < m.checkpoints.Count; i++) {
				// A copy of i for the condition passed to flyTo.
				int n = i;
				GuideHandler next = m.checkpoints[i];
				Assert.True(next.gameObject.activeSelf);
				Vector3 at = next.transform.position;
				Assert.True(flyTo(next, () => m.checkpointCount > n));
				Assert.Contains("radioText: GOOD JOB!", Player.screen());
				// Taking the second checkpoint moves the respawn point to it, within 250.
				if(i == 1) Assert.True((m.respawnPos - at).magnitude < 250f);
			}
			Assert.Contains("Name: Palm Strip", Player.screen());
			land(m.target);
			Assert.Contains("gameControl", Fresh.screens());
			// The completed screen comes after a wait once the plane stands, so gameControl is
			// still open first.
			Fresh.play("wait 1.5");
			// Mission 1 pays 400 for the first star and 150 for the second.
			completed(1, 400 + 150, true, false);
		}

		[Fact]
		public void deadStickFailsTheEngineAtItsCheckpointThenAStopOnARunwayEndsInTheFlyThrough() {
			start(12, null, 1);
			LandingMission m = (LandingMission)mission;
			// No takeOff here: full throttle and the boost, then straight on to the first
			// checkpoint from the start.
			Fresh.play("throttle 1");
			boost();
			Assert.False(plane.engineFail);
			Assert.True(flyTo(m.checkpoints[0], () => m.checkpointCount > 0));
			// Taking that checkpoint fails the engine and marks the checkpoint as held.
			Assert.True(plane.engineFail);
			Assert.True(m.haveCheckPoint);
			Assert.Contains("radioText: ENGINE FAILURE! FIND A PLACE TO LAND", Player.screen());
			// A slight nose-up tilt for a second, and the plane already sinks 20 a second or more.
			Fresh.play("tilt 0 -0.6\nwait 1");
			Assert.True(plane.rigidbody.velocity.y <= -20f);
			land(m.target);
			Fresh.play("wait 1.5");
			// A second and a half after stopping, the main camera hangs under the fly-through's
			// camera and the plane is lined up on its start point in x.
			Assert.Same(m.flyThrough.cam, Main.instance.cam.transform.parent);
			Assert.True(Mathf.Abs(plane.transform.position.x - m.flyThrough.initPos.position.x) < 1f);
			// Dead stick pays 1500 for the first star and 700 for the second.
			completed(12, 1500 + 700, true, false);
		}

		[Fact]
		public void multipleLandingTakesTheAirportsInOrderEachWithItsWaitAndMessage() {
			start(2, null, 1);
			LandingMultipleMission m = (LandingMultipleMission)mission;
			Assert.Contains("radioText: PASSENGERS FOR LAGOON DOCK", Player.screen());
			takeOff();
			// The two stops, looked up by their area codes in the order the radio names them.
			LandingArea dock = Main.instance.gameHandler.getlandingArea("E"), harbor = Main.instance.gameHandler.getlandingArea("A");
			land(dock);
			// Standing still counts only after a wait: the queue still holds 0 half a second after
			// stopping and moves to 1 a second later.
			Fresh.play("wait 0.5");
			Assert.Equal(0, Fresh.field<int>(m, "landingQueue"));
			Fresh.play("wait 1");
			Assert.Equal(1, Fresh.field<int>(m, "landingQueue"));
			Assert.Contains("radioText: LAST STOP: HARBOR FIELD", Player.screen());
			// A shorter take-off run from the dock, then airborne again before the last stop.
			Fresh.play("throttle 1\nwait 4\ntilt 0 -0.7\nwait 1");
			Assert.False(plane.onGround);
			land(harbor);
			Fresh.play("wait 1");
			Assert.Contains("gameControl", Fresh.screens());
			Fresh.play("wait 1");
			// The multiple landing pays 500 for the first star and 200 for the second.
			completed(2, 500 + 200, true, false);
		}

		[Fact]
		public void surviveTakesItsCheckpointsThenCountsDown() {
			start(9, null, 1);
			SurviveMission m = (SurviveMission)mission;
			// The mission's private gates and its final zone object, read by name.
			NormalCheckpoint[] gates = Fresh.field<NormalCheckpoint[]>(m, "checkpoints");
			GameObject zone = Fresh.field<GameObject>(m, "finalCheckPoint");
			Fresh.play("throttle 1");
			boost();
			foreach(NormalCheckpoint gate in gates) {
				Assert.False(zone.activeSelf);
				// The countdown holds at 45 until every gate is taken.
				Assert.Equal(45f, Fresh.field<float>(m, "surviveTimer"));
				// A gate is destroyed when flown through, and a destroyed Unity object compares
				// equal to null.
				Assert.True(flyTo(gate, () => gate == null));
			}
			Assert.True(zone.activeSelf);
			Fresh.play("press timeBoost");
			Assert.True(flyTo(zone.transform, () => !zone.activeSelf));
			Assert.Contains("radioText: SAFE ZONE REACHED, HOLD ON!", Player.screen());
			// Flies straight on toward 1800 up until the countdown is down to 1, or for 200 steps
			// at most.
			for(int i = 0; i < 200 && Fresh.field<float>(m, "surviveTimer") > 1f; i++) steer(plane.transform.position + plane.transform.forward * 1000f + Vector3.up * (1800f - plane.transform.position.y));
			Assert.Contains("gameControl", Fresh.screens());
			Fresh.play("wait 1.5");
			// Survive pays 1200 for the first star and 550 for the second.
			completed(9, 1200 + 550, true, false);
		}

		/// <summary>
		/// Linear search for the closest area that matches, keeping the first of equal distances,
		/// or null if none matches.
		/// </summary>
		static LandingArea nearest(Predicate<LandingArea> which) {
			LandingArea found = null;
			foreach(LandingArea a in Main.instance.gameHandler.landingAreas) {
				if(which(a) && (found == null || (a.transform.position - plane.transform.position).magnitude < (found.transform.position - plane.transform.position).magnitude)) found = a;
			}
			return found;
		}

		// The job buttons on the free-mission panel, from the top: freeMissionButton(Clone), ...#2, ...#3.
		static string jobButton(int n) {
			return "freeMissionButton(Clone)" + (n > 1 ? "#" + n : "");
		}

		static FreeMissionButton job(int n) {
			// The mission offered on the n-th job button, found through its scene name.
			return Player.findButton(jobButton(n)).GetComponent<FreeMissionButton>();
		}

		[Fact]
		public void freeFlightMarksJobAirportsPaysForTheBlimpsFlownThroughAndResumesFromTheHangar() {
			// Dice 52 gives a layout with job airports, and mission 0 starts at an airport that
			// has no job.
			start(0, null, 52);
			FreeMission free = (FreeMission)mission;
			Assert.Contains("radioText: FLY THROUGH BLIMPS FOR COINS", Player.screen());
			Assert.Equal(FreeMission.FreeMissionType.None, plane.currentLandArea.missionType);
			// The markers, inactive ones included: each job airport has one aimed at its spawn
			// point and labelled with its name.
			LockObject[] markers = Main.instance.controls.tempUI.GetComponentsInChildren<LockObject>(true);
			int jobs = 0;
			foreach(LandingArea a in Main.instance.gameHandler.landingAreas) {
				if(a.missionType == FreeMission.FreeMissionType.None) continue;
				jobs++;
				Assert.Contains(markers, l => l.target == a.spawnPoint && l.Name.text == a.areaName);
			}
			Assert.True(jobs > 0);
			CubePickUp[] blimps = free.GetComponentsInChildren<CubePickUp>();
			// Twelve blimps, each paying the free mission's first-star reward.
			Assert.Equal(12, blimps.Length);
			Assert.All(blimps, b => Assert.Equal(free.rewardStar1, b.reward));
			takeOff();
			CubePickUp blimp = blimps[0];
			// The blimp closest to the plane after take-off.
			foreach(CubePickUp b in blimps) {
				if((b.transform.position - plane.transform.position).magnitude < (blimp.transform.position - plane.transform.position).magnitude) blimp = b;
			}
			Assert.True(flyTo(blimp, () => GameData.currency > 0));
			// One blimp pays 50. It is gone half a second later, and the coin label follows.
			Assert.Equal(50, GameData.currency);
			Fresh.play("wait 0.5");
			Assert.True(blimp == null);
			Assert.Contains("coinText: 50", Player.screen());

			// From the hangar the plane goes back to its airport, takes off from there and the flight time
			// runs on.
			Fresh.play("press pauseButton\npress hangarButtonResume");
			Assert.Contains("coinText: 50", Player.screen());
			Assert.Equal(50, PlayerPrefs.GetInt("currency"));
			// The flight time when the hangar was left, to show it carries on afterwards.
			float flown = Main.instance.gameHandler.gameTimer;
			Fresh.play("press selectPlane");
			Assert.Contains("freeMissionUI", Fresh.screens());
			Assert.Same(free, mission);
			// Back in the hangar, selectPlane returns to the same free mission at the home
			// airport, which has no job.
			Assert.Equal(FreeMission.FreeMissionType.None, plane.currentLandArea.missionType);
			Fresh.play("press backToWorld");
			takeOff();
			Assert.False(plane.onGround);
			Assert.Equal(plane.armorMax, plane.armor);
			// The flight time keeps counting from before the hangar rather than starting again.
			Assert.True(Main.instance.gameHandler.gameTimer > flown + 10f);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void aJobTakenAtAMarkedAirportPaysItsCoinsAndReturnsToFreeFlight() {
			start(0, null, 52);
			FreeMission free = (FreeMission)mission;
			takeOff();
			// The closest airport that offers jobs.
			LandingArea airport = nearest(a => a.missionType != FreeMission.FreeMissionType.None);
			land(airport);
			Assert.Contains("gameControl", Fresh.screens());
			Fresh.play("wait 1.5");
			Assert.Contains("freeMissionUI", Fresh.screens());
			Assert.Contains("jobsTitle: Choose a job", Player.screen());
			// The expected wording of every offer: deliveries at a delivery airport, transport at
			// a transport one, and any of the three kinds elsewhere.
			string kind = airport.missionType == FreeMission.FreeMissionType.Delivery ? "^Deliver .+ to " : airport.missionType == FreeMission.FreeMissionType.Transport ? "^Transport passengers to " : "^(Deliver|Transport|Locate) ";
			int pick = 0;
			for(int n = 1; n <= 3; n++) {
				// Each of the three offers belongs to the free mission and shows its reward. It
				// either has a single drop checkpoint and no target, or a target other than this
				// airport.
				LandingMission offer = (LandingMission)job(n).mission;
				Assert.Matches(kind, offer.missionDesc);
				Assert.Same(free, offer.freeMission);
				Assert.Contains("rewardText: " + offer.rewardStar1, Player.screen());
				if(offer.target == null) Assert.Single(offer.checkpoints);
				else Assert.NotSame(airport, offer.target);
				// The nearest offer the plane has the seats for. pick stays 0 until one fits, and
				// job(0) would name the first button.
				if(offer.seatRequirement <= plane.seats && (pick == 0 || job(n).distance < job(pick).distance)) pick = n;
			}
			LandingMission taken = (LandingMission)job(pick).mission;
			Fresh.play("press " + jobButton(pick));
			Assert.Same(taken, mission);
			// Taking a job hides the free mission and starts flying at once.
			Assert.False(free.gameObject.activeSelf);
			Assert.Contains("gameControl", Fresh.screens());
			int coins = GameData.currency;
			takeOff();
			// A drop job ends on passing over its checkpoint at 300 up. Any other job ends by
			// landing at its target.
			if(taken.target == null) {
				Vector3 drop = taken.checkpoints[0].transform.position;
				Assert.True(flyTo(new Vector3(drop.x, 300f, drop.z), () => mission == free));
				Assert.Contains("radioText: DELIVERED!", Player.screen());
			} else {
				land(taken.target);
				Fresh.play("wait 1.5");
			}
			Assert.Same(free, mission);
			Assert.True(free.gameObject.activeSelf);
			// The job's mission object is destroyed once it ends, while the free mission comes
			// back.
			Assert.True(taken == null);
			// Pays exactly the job's first-star reward on top of the coins held before, and saves
			// the new total.
			Assert.Equal(coins + taken.rewardStar1, GameData.currency);
			Assert.Equal(GameData.currency, PlayerPrefs.GetInt("currency"));
			Assert.Contains("freeMissionCompleteText: Job Complete!", Player.screen());
			Assert.Contains("freeMissionCompleteRewardTxt: $ " + taken.rewardStar1, Player.screen());
			Assert.NotEmpty(Main.instance.controls.tempUI.GetComponentsInChildren<LockObject>(true));

			// It restarts as often as the player likes, and quitting keeps the flight time.
			Fresh.play("press pauseButton\npress restart\ntilt 0 -0.5\npress playMission\npress pauseButton\npress restart\ntilt 0 -0.5\npress playMission\nwait 2\npress pauseButton\npress quitMission");
			Assert.Contains("missionMenu", Fresh.screens());
			int flown = Mathf.FloorToInt(Main.instance.gameHandler.gameTimer);
			// Quitting saves the flight time as negative seconds under mission 0's first-star key.
			// The tile shows it as mm:ss, so 135 seconds becomes 02:15.
			Assert.Equal(-flown, PlayerPrefs.GetInt("star10"));
			Assert.Contains("rewardText: Total Flight Time: " + (flown / 60).ToString("00") + ":" + (flown % 60).ToString("00"), Player.screen());
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void theActionButtonJumpsOutOpensTheParachuteLandsAndClimbsBackIn() {
			// Dice 1 for free flight, with the default plane.
			start(0, null, 1);
			Assert.Contains("actionText: Jump", Player.screen());
			// Full throttle on the runway, a steep climb for 8 seconds, then slightly nose up, so
			// that the jump starts above 200.
			Fresh.play("throttle 1\nwait 7.5\ntilt 0 -0.8\nwait 8\ntilt 0 -0.45\nwait 1");
			AirplaneControl airplane = Main.instance.gameHandler.airplane;
			SkyDiverControl diver = Main.instance.gameHandler.skyDiver;
			// Jumping makes the diver the active aircraft, while the plane carries on under its
			// AutoAircraftControl.
			Fresh.play("press action");
			Assert.Same(diver.aircraft, plane);
			Assert.True(diver.gameObject.activeSelf);
			Assert.True(airplane.GetComponent<AutoAircraftControl>().enabled);
			Assert.True(plane.transform.position.y > 200f);
			// The second press opens the parachute.
			Fresh.play("press action");
			Assert.True(diver.isParachute);
			Assert.True(diver.parachute.activeSelf);
			boost();
			// Descends under the parachute with a gentler tilt while more than 60 above the
			// ground, up to 150 steps.
			for(int i = 0; i < 150 && !plane.onGround; i++) Fresh.play(plane.groundHeight > 60f ? "tilt 0 -0.3" : "tilt 0 -0.37");
			Assert.True(plane.onGround);
			// The diver lands unhurt and is standing a second later.
			Assert.Equal(plane.armorMax, plane.armor);
			Fresh.play("wait 1");
			Assert.Equal(0f, plane.speed);
			// Climbing back in makes the plane active again, hides the diver and turns the plane's
			// autopilot off. The plane still covers more than 50 in the next second.
			Fresh.play("press action");
			Assert.Same(airplane.aircraft, plane);
			Assert.False(diver.gameObject.activeSelf);
			Assert.False(airplane.GetComponent<AutoAircraftControl>().enabled);
			Vector3 at = plane.transform.position;
			Fresh.play("wait 1");
			Assert.True((plane.transform.position - at).magnitude > 50f);

			// The next flight starts in the plane, whatever the last one ended in.
			Fresh.play("press action\npress pauseButton\npress quitMission\npress mission0\npress selectPlane\ntilt 0 -0.5\npress playMission\nthrottle 1\nwait 7.5\ntilt 0 -0.8\nwait 6\npress action");
			Assert.True(plane.skyDiver);
			Assert.Empty(Engine.errors);
		}

		static Vector3 refuelGap(RefillMission m) {
			// Offset from the fighter's position, moved 3 along its forward, to the refuel target;
			// the chase ends once it is under 100.
			return m.refuelTarget.position - m.refuelAircraft.position - m.refuelAircraft.forward * 3f;
		}

		// Round behind the fighter, then past it until the probe is in its reach, then straight on while
		// it closes in and fuels.
		static void refuel(RefillMission m) {
			Transform fighter = m.refuelAircraft;
			// A low throttle so the plane can settle in near the fighter.
			Fresh.play("throttle 0.3");
			boost();
			// While the plane is ahead of the fighter along its heading, it aims 400 behind and
			// 150 to the right to come round. Once behind, it aims 60 ahead of the fighter.
			Assert.True(flyTo(() => along(fighter.position, fighter.forward) > 0f ? fighter.position - fighter.forward * 400f + fighter.right * 150f : fighter.position + fighter.forward * 60f, () => refuelGap(m).magnitude < 100f, 300));
			bool held = false;
			// Holds the fighter's heading for at most 40 steps, until the mission component
			// disables itself when fuelling is done. The radio must say HOLD STEADY at least once
			// along the way.
			for(int i = 0; i < 40 && m.enabled; i++) {
				held |= Player.screen().Contains("radioText: HOLD STEADY");
				steer(plane.transform.position + fighter.forward * 500f);
			}
			Assert.True(held);
		}

		[Fact]
		public void refuelFindsTheFighterAndHoldsWithTheProbeOutForTheFuelTime() {
			start(8, null, 1);
			RefillMission m = (RefillMission)mission;
			Assert.Contains("radioText: LOCATE THE FIGHTER", Player.screen());
			Assert.Contains("actionText: Look / Back", Player.screen());
			Assert.True(m.refuelAircraft.gameObject.activeSelf);
			refuel(m);
			Assert.Contains("missionCompleted", Fresh.screens());
			// After fuelling the probe is back at its local origin.
			Assert.Equal(Vector3.zero, m.fuelProbe.localPosition);
			// Refuel pays 1100 for the first star and 500 for the second.
			completed(8, 1100 + 500, true, false);
		}

		// The rules the missions rest on.

		[Fact]
		public void theGemEarnsTheThirdStarAndARetryLosesTheSecond() {
			start(1, null, 1);
			LandingMission m = (LandingMission)mission;
			// The gem sits under the mission's object, and picking it up sets collectGem.
			GemPickup gem = m.GetComponentInChildren<GemPickup>();
			takeOff();
			for(int i = 0; i < 2; i++) {
				int n = i;
				Assert.True(flyTo(m.checkpoints[i], () => m.checkpointCount > n));
			}
			Assert.True(flyTo(gem, () => m.collectGem));
			Fresh.play("wait 0.5");
			Assert.True(gem == null);
			// A touchdown on the grass beside the runway ends the flight.
			Vector3 grass = m.target.transform.position + new Vector3(-200f, 40f, -1000f);
			Assert.True(flyTo(grass, () => (plane.transform.position - grass).magnitude < 300f));
			Fresh.play("throttle 0\ntilt 0 -0.3\nwait 5");
			Assert.Contains("failedScreen", Fresh.screens());
			// Retry puts the plane back within 100 of the saved respawn point, and the checkpoints
			// already taken stay taken.
			Fresh.play("press retryGame\nthrottle 1");
			Assert.True((plane.transform.position - m.respawnPos).magnitude < 100f);
			Assert.True(flyTo(m.checkpoints[2], () => m.checkpointCount > 2));
			land(m.target);
			Fresh.play("wait 1.5");
			// The retry costs the second star, and the gem brings the third: 400 + 250.
			completed(1, 400 + 250, false, true);
		}

		[Fact]
		public void aRepeatPaysATenthOfTheFirstStarsReward() {
			// With mission 8's first two stars saved, the first pays a tenth, 1100 / 10 = 110, and
			// the second its full 500.
			start(8, null, 1, "star18=1", "star28=1");
			refuel((RefillMission)mission);
			completed(8, 110 + 500, true, false);
		}

		[Fact]
		public void aJobStartsOnlyWhenThePlaneHasTheSeatsForIt() {
			// Dice 50 and the owned third hangar plane, which has one seat.
			start(0, "aircraftButton(Clone)#3", 50, "plane5=1");
			FreeMission free = (FreeMission)mission;
			Assert.Equal(1, plane.seats);
			takeOff();
			land(nearest(a => a.missionType == FreeMission.FreeMissionType.Transport));
			Fresh.play("wait 1.5");
			Assert.Contains("freeMissionUI", Fresh.screens());
			// The offer that needs the fewest seats, keeping the earlier one on a tie.
			int fewest = 1;
			for(int n = 1; n <= 3; n++) {
				Assert.Contains("titleText: Transport passengers to " + ((LandingMission)job(n).mission).target.areaName, Player.screen());
				Assert.True(job(n).mission.seatRequirement > 1);
				Assert.Contains("seatsText: Passenger: " + job(n).mission.seatRequirement, Player.screen());
				if(job(n).mission.seatRequirement < job(fewest).mission.seatRequirement) fewest = n;
			}
			// Every offer needs more than one seat, so pressing it leaves the free mission active
			// and the job panel open.
			Fresh.play("press " + jobButton(fewest));
			Assert.Same(free, mission);
			Assert.Contains("freeMissionUI", Fresh.screens());

			// In a four-seat plane from the hangar the same offers wait at the same airport, and the flight
			// time runs on.
			LandingMission wanted = (LandingMission)job(fewest).mission;
			// The same offer object must still be waiting after the hangar, and it fits the
			// four-seat plane.
			Assert.True(wanted.seatRequirement <= 4);
			Fresh.play("press backToWorld\npress pauseButton\npress hangarButtonResume");
			float flown = Main.instance.gameHandler.gameTimer;
			Fresh.play("press aircraftButton(Clone)#2\npress selectPlane");
			Assert.Equal(4, plane.seats);
			Assert.Contains("freeMissionUI", Fresh.screens());
			Fresh.play("press " + jobButton(fewest));
			Assert.Same(wanted, mission);
			// The job starts in the four-seat plane: after 3 seconds at full throttle it is moving
			// faster than 20, unhurt, and the flight time has carried on.
			Fresh.play("throttle 1\nwait 3");
			Assert.Contains("gameControl", Fresh.screens());
			Assert.True(plane.speed > 20f);
			Assert.Equal(plane.armorMax, plane.armor);
			Assert.True(Main.instance.gameHandler.gameTimer > flown + 3f);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void aLandingCountsOnlyAfterStandingStillForItsWait() {
			start(12, null, 1);
			LandingMission m = (LandingMission)mission;
			Fresh.play("throttle 1");
			boost();
			Assert.True(flyTo(m.checkpoints[0], () => m.checkpointCount > 0));
			land(m.target);
			// A half-second after the time boost is pressed, the landing has not yet counted.
			Fresh.play("press timeBoost\nwait 0.5");
			Assert.True(m.enabled);
			// Rolling forward for 2 seconds and stopping again restarts the wait, so the mission
			// is still running a second and a half after the second stop.
			Fresh.play("throttle 0.45\nwait 2\nthrottle 0");
			Assert.True(plane.speed > 0f);
			for(int i = 0; i < 40 && plane.speed > 0f; i++) Fresh.play("wait 0.1");
			Fresh.play("wait 1.5");
			Assert.True(m.enabled);
			Assert.Contains("gameControl", Fresh.screens());
			// A further second completes it.
			Fresh.play("wait 1");
			Assert.Contains("missionCompleted", Fresh.screens());
		}
	}
}
