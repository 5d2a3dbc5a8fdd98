/*
 * Flies the game through the host's text commands and checks the aircraft, its instruments, the
 * camera, the screens and the saved results after each stretch of play. Each flight begins with
 * fly, which clears the engine, gives it a new data folder and starts from the preloader. Later
 * Fresh.play calls carry on from where the last one stopped, so one test can check several stages
 * of the same flight. Every command must be accepted, or Fresh.play throws. Some tests change
 * static Aircraft limits (INVERT, MAX_Z, MAX_HEIGHT) partway through a flight.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
	// Free flight from its home runway (Palm Strip, heading +z), flown with the host's commands.
	public class FlightTests {
		/// <summary>
		/// Opens mission 0 and reaches the runway. In these flights a tilt of -0.5 acts as level:
		/// -0.7 climbs and -0.3 lets the nose down. The invert and stall tests show that a positive
		/// verticalAngle means nose down.
		/// </summary>
		const string toRunway = "press missionButton\npress mission0\npress selectPlane\ntilt 0 -0.5\npress playMission";
		/// <summary>
		/// At full throttle the plane is still on the ground after 5 s but faster than 25. At 7.5
		/// s, pulling to -0.7 lifts it off, as the first test confirms.
		/// </summary>
		const string takeOff = toRunway + "\nthrottle 1\nwait 7.5\ntilt 0 -0.7";

		static Aircraft plane {
			get { return Aircraft.activeAircraft; }
		}

		/// <summary>
		/// The five-digit altitude readout on the speed control.
		/// </summary>
		static string altitudeText() {
			return Main.instance.controls.speedControl.altiText.text;
		}

		/// <summary>
		/// "firstTry=1" is what GameData.save writes when firstTry is false, as the GameData save
		/// test shows, so the game starts as it would for a returning player.
		/// </summary>
		static void fly(string commands) {
			Fresh.game("firstTry=1");
			Fresh.play(commands);
		}

		[Fact]
		public void takeOffClimbAndTurnWithTheInstrumentsAndCameraFollowing() {
			fly(toRunway + "\nthrottle 1\nwait 5");
			Assert.True(plane.onGround);
			Assert.True(plane.rigidbody.velocity.z > 25f);
			Assert.Equal("00000", altitudeText());
			Fresh.play("wait 2.5\ntilt 0 -0.7\nwait 2");
			Assert.False(plane.onGround);
			Assert.True(plane.groundHeight > 15f);
			// The readout is the whole part of groundHeight padded to five digits, so a height of
			// 17.8 shows "00017".
			Assert.Equal(((int)plane.groundHeight).ToString("00000"), altitudeText());
			Assert.NotEqual(0f, Main.instance.controls.speedControl.speedArrow.eulerAngles.z);

			float heading = plane.transform.eulerAngles.y;
			Fresh.play("tilt 0.6 -0.5\nwait 1");
			// DeltaAngle takes the wrap at 360 into account, so a heading change from 355 to 10
			// counts as +15.
			Assert.True(Mathf.DeltaAngle(heading, plane.transform.eulerAngles.y) > 10f);
			Assert.True(plane.rollAngle > 5f);
			Vector3 cam = Main.instance.cam.transform.position;
			Assert.True((cam - plane.camPosTarget.position).magnitude < 30f);
			// A dot product above 0.9 keeps the camera aimed within about 26 degrees of the line
			// to the plane.
			Assert.True(Vector3.Dot(Main.instance.cam.transform.forward, (plane.transform.position - cam).normalized) > 0.9f);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void liftOffNeedsTakeOffSpeedHeldForTheTakeOffTime() {
			// At throttle 0.45 the plane never reaches 25, so even a hard pull for 2 s leaves it
			// on the ground.
			fly(toRunway + "\nthrottle 0.45\nwait 8\ntilt 0 -0.8\nwait 2");
			Assert.True(plane.speed < 25f);
			Assert.True(plane.onGround);
			// Reaching take-off speed does not lift the plane at once. verticalAngle stays at 0 on
			// the ground, and it takes three more seconds for the plane to leave the runway.
			Fresh.play("tilt 0 -0.5\nthrottle 1\ntilt 0 -0.8");
			Assert.True(plane.speed >= 25f);
			Assert.True(plane.onGround);
			Assert.Equal(0f, plane.verticalAngle);
			Fresh.play("wait 3");
			Assert.False(plane.onGround);
		}

		[Fact]
		public void invertedControlsMirrorThePitchAboutTheCalibratedTilt() {
			// Invert is switched on in the settings screen before the flight. After that, -0.3
			// climbs and -0.8 dives, the reverse of normal flight.
			fly("press initSettings\npress toggleInvert\npress initMainMenu\n" + toRunway + "\nthrottle 1\nwait 7.5\ntilt 0 -0.3\nwait 2");
			Assert.False(plane.onGround);
			Assert.True(plane.verticalAngle < 0f);
			Fresh.play("tilt 0 -0.8\nwait 1");
			Assert.True(plane.verticalAngle > 0f);
			// INVERT is static, and the tests run one after another over shared static state, so
			// it is set back for the tests that follow.
			Aircraft.INVERT = 1f;
		}

		[Fact]
		public void aGentleTouchdownOnTheRunwayRollsToAStop() {
			// With the throttle cut and a gentle descent, the plane is down within 1 s. After 5 s
			// more it has stopped on the home runway with no damage.
			fly(takeOff + "\nthrottle 0\ntilt 0 -0.3\nwait 1");
			Assert.True(plane.onGround);
			Fresh.play("wait 5");
			Assert.Equal(0f, plane.speed);
			Assert.Equal(plane.armorMax, plane.armor);
			Assert.Contains("gameControl", Fresh.screens());
			Assert.Equal("runway Palm Strip", plane.currentLandArea.name);
		}

		[Fact]
		public void aSteepTouchdownCostsArmourAndGrassOrWaterMore() {
			// Pushing to tilt 0 dives the plane onto the runway. It loses some armour, but less
			// than 30, and stays active.
			fly(takeOff + "\ntilt 0 -0.5\nthrottle 0\ntilt 0 0\nwait 1.5");
			Assert.True(plane.armor < plane.armorMax && plane.armor > plane.armorMax - 30f);
			Assert.True(plane.gameObject.activeSelf);

			// This flight climbs, then holds -0.45 for 20 s until it is past z 5200, then comes
			// down there. That landing costs at least 60 armour.
			fly(takeOff + "\ntilt 0 -0.5\ntilt 0 -1\nwait 1\ntilt 0 -0.45\nwait 20\ntilt 0 -0.2\nwait 2");
			Assert.True(plane.transform.position.z > 5200f);
			Assert.True(plane.armor <= plane.armorMax - 60f);
		}

		[Fact]
		public void aCrashShowsWhyAndRetryRespawnsAtTheSavedPoint() {
			// A banked turn followed by a cut throttle ends in a crash before any checkpoint is
			// reached, and no retry button is offered.
			fly(takeOff + "\ntilt 0.6 -0.5\nwait 1\ntilt 0 -0.5\nthrottle 0\ntilt 0 -0.3\nwait 1");
			Assert.Equal(0f, plane.armor);
			Assert.False(plane.gameObject.activeSelf);
			Assert.Contains("failedScreen", Fresh.screens());
			Assert.Contains("reasonText: Your plane has crashed", Player.screen());
			Assert.Null(Player.findButton("retryGame"));

			// A long climbing turn reaches a checkpoint, whose respawnPos is kept. The following
			// dive at tilt 0 then crashes the plane.
			fly(takeOff + "\ntilt 0.25 -1\nwait 5\ntilt 0.25 -0.5\nwait 21");
			MissionObject mission = Main.instance.gameHandler.activeMission;
			Assert.True(mission.haveCheckPoint);
			Vector3 saved = mission.respawnPos;
			Fresh.play("tilt 0.25 0\nwait 15");
			Assert.Contains("failedScreen", Fresh.screens());
			Fresh.play("press retryGame");
			// Retry puts the plane back near the checkpoint with full armour and the engine sound
			// running.
			Assert.True((plane.transform.position - saved).magnitude < 100f);
			Assert.Equal(plane.armorMax, plane.armor);
			Assert.True(plane.gameObject.activeSelf);
			Assert.True(plane.engineAudio.isPlaying);
		}

		[Fact]
		public void pauseHoldsTheTimerAndEngineAndQuitSavesTheFlightTime() {
			fly(takeOff + "\ntilt 0 -0.45\nwait 3\npress pauseButton");
			float timer = Main.instance.gameHandler.gameTimer;
			Vector3 at = plane.transform.position;
			Assert.Contains("pauseMenu", Fresh.screens());
			Assert.False(plane.engineAudio.isPlaying);
			Fresh.play("wait 2");
			// While paused, neither the timer nor the plane moves, even across a 2 s wait.
			Assert.Equal(timer, Main.instance.gameHandler.gameTimer);
			Assert.Equal(at, plane.transform.position);
			Fresh.play("press pauseButton");
			Assert.True(plane.engineAudio.isPlaying);
			Assert.True(Main.instance.gameHandler.gameTimer > timer);

			Fresh.play("press pauseButton\npress quitMission");
			Assert.Contains("missionMenu", Fresh.screens());
			// Quitting stores the negative of the whole seconds flown. After 42.7 s, star10 holds
			// -42 and mission 0's reward text reads "Total Flight Time: 00:42".
			Assert.Equal(-Mathf.FloorToInt(Main.instance.gameHandler.gameTimer), PlayerPrefs.GetInt("star10"));
			Assert.Equal("Total Flight Time: 00:" + Mathf.FloorToInt(Main.instance.gameHandler.gameTimer).ToString("00"), Fresh.field<tk2dTextMesh>(GameObject.Find("mission0").GetComponent<MissionSelectButton>(), "rewardText").text);
		}

		[Fact]
		public void restartGoesBackToThePremissionAndTheHangarButtonResumesTheFreeFlight() {
			fly(takeOff + "\npress pauseButton\npress restart");
			Assert.Contains("premission", Fresh.screens());

			fly(takeOff + "\npress pauseButton\npress hangarButtonResume");
			MissionObject mission = Main.instance.gameHandler.activeMission;
			LandingArea area = plane.currentLandArea;
			Assert.Contains("hangarUI", Fresh.screens());
			Fresh.play("press selectPlane");
			Assert.Same(mission, Main.instance.gameHandler.activeMission);
			Assert.Contains("freeMissionUI", Fresh.screens());
			// The plane is back at the landing area's spawn point along z, to one decimal place.
			Assert.Equal(area.spawnPoint.position.z, plane.transform.position.z, 1);
		}

		[Fact]
		public void theMapsBoundsWarnThenCrashAndTheHeightLimitStalls() {
			fly(takeOff + "\ntilt 0 -0.5");
			// The map edge is placed 550 ahead. Within 2 s the warning shows, and 6 s later the
			// flight fails.
			Aircraft.MAX_Z = plane.transform.position.z + 550f;
			Fresh.play("wait 2");
			Assert.True(Main.instance.controls.outboundWarning.activeSelf);
			Assert.Contains("outboundText: TURN BACK!", Player.screen());
			Fresh.play("wait 6");
			Assert.Contains("failedScreen", Fresh.screens());

			fly(takeOff + "\ntilt 0 -0.5");
			// The ceiling is set 10 above the plane, so a hard pull goes past it, sets off the
			// stall timer and warning, and then drops the nose.
			Aircraft.MAX_HEIGHT = plane.transform.position.y + 10f;
			Fresh.play("tilt 0 -1\nwait 1");
			Assert.True(plane.stallTimer > 0f);
			Assert.True(Main.instance.controls.stallingWarning.activeSelf);
			Fresh.play("wait 2");
			Assert.True(plane.verticalAngle > 0f);
		}

		[Fact]
		public void theButtonsToggleLookBackAndTimeBoost() {
			fly(takeOff);
			float z = plane.camPosTarget.localPosition.z;
			Fresh.play("press lookBack");
			Assert.Equal(-z, plane.camPosTarget.localPosition.z);
			Fresh.play("press timeBoost");
			Assert.Equal(2f, Time.timeScale);
			Fresh.play("press timeBoost");
			Assert.Equal(1f, Time.timeScale);
			Fresh.play("tilt 0 -0.5\nwait 1");
			Vector3 start = plane.transform.position;
			Fresh.play("wait 1");
			float plain = (plane.transform.position - start).magnitude;
			Fresh.play("hold booster");
			start = plane.transform.position;
			Fresh.play("wait 1");
			// Holding the booster must cover more than 1.3 times the distance of a plain second at
			// the same tilt.
			Assert.True((plane.transform.position - start).magnitude > 1.3f * plain);
			Fresh.play("release booster");
			Assert.False(plane.boosterOn);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void radarBlipsAndLockMarkersFollowTheirTargets() {
			fly(takeOff + "\ntilt 0 -0.45\nwait 1");
			RadarObject blip = Main.instance.controls.radarAnchor.GetComponentInChildren<RadarObject>();
			LockObject marker = Main.instance.controls.tempUI.GetComponentInChildren<LockObject>(true);
			Assert.NotNull(blip);
			Assert.NotNull(marker);
			// The target's offset is turned into the plane's heading-only frame. A positive x
			// there means the target is to the right, and the blip must sit on that same side of
			// the radar.
			Vector3 bearing = Quaternion.Inverse(Quaternion.Euler(0f, plane.transform.eulerAngles.y, 0f)) * (blip.target.position - plane.transform.position);
			Assert.Equal(Mathf.Sign(bearing.x), Mathf.Sign(blip.transform.localPosition.x));
			Vector3 before = blip.transform.localPosition;
			Fresh.play("tilt 0.6 -0.5\nwait 2");
			Assert.NotEqual(before, blip.transform.localPosition);
			// The marker's target is bent by the curved-world controller before it is projected.
			// The UI camera's x must then match it after rounding to whole pixels, but only when
			// the target is in front of the camera and the marker is shown.
			Vector3 screen = Main.instance.cam.camera.WorldToScreenPoint(Main.instance.cam.curveWorld.GetBendPoint(marker.target.position));
			if(screen.z > 0f && marker.display.activeSelf) {
				Vector3 ui = Main.instance.UICam.camera.WorldToScreenPoint(marker.transform.position);
				Assert.Equal(screen.x, ui.x, 0);
			}
		}
	}
}
