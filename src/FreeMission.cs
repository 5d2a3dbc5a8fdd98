/*
 * Runs the open free-flight mode: Start scatters blimp pickups over the map, and when the aircraft
 * stops at an airport that has a mission type, the mission panel for that airport opens. init
 * picks a home base, choosing a random one when the aircraft has none, and aims the pre-mission
 * camera at it. MissionStarted and reinitFreeMission then randomly mark other airports with radar
 * and lock markers and give them mission types. Update plays three radio hints, arms the panel
 * once the aircraft is airborne at flying speed, and runs a landing hold timer. Missions started
 * from here return through reinitFreeMission, and flight time is stored negated in GameData.star1.
 */
using UnityEngine;

public class FreeMission : MissionObject {
  [SerializeField]
  int numPickUps = 30;
  LandingArea homeBase;
  /// <summary>
  /// validLanding sets this during a frame, and Update clears it first, so the hold timer grows
  /// only on frames without a valid landing.
  /// </summary>
  bool count;
  /// <summary>
  /// Landing hold timer: validLanding counts it down while the aircraft sits still at a mission
  /// airport, and the panel opens at zero. Outside FreeFlight, Update uses it as a one-second coin
  /// clock instead.
  /// </summary>
  float timer;
  float messageTimer;
  /// <summary>
  /// Index of the next hint in messages; hints stop once it reaches messages.Length.
  /// </summary>
  int messageQueue;
  /// <summary>
  /// Seconds the aircraft must stay stopped before the panel opens; also the cap for timer.
  /// </summary>
  float idleTimer = 2;
  string[] messages = new string[3];
  public enum FreeMissionType {
    None,
    Delivery,
    Transport,
    Emergency
  }

  [SerializeField]
  Vector3 spawnArea = new Vector3(60000, 0, 60000);
  /// <summary>
  /// Stays false until the aircraft has taken off, so a new panel needs a flight first.
  /// </summary>
  public bool canShowMissionPanel;

  void Start() {
    messages[0] = "FLY THROUGH BLIMPS FOR COINS";
    messages[1] = "LAND AT AIRPORTS FOR MISSIONS ";
    messages[2] = "USE RADAR TO FIND ACTIVE AIRPORTS";
    if(numPickUps > 0) {
      int reward = rewardStar1;
      while(numPickUps > 0) {
        // The ray starts at height 50000 over a random point; with the default 60000, each axis
        // falls between -30000 and 30000.
        Vector3 pos = new Vector3((Random.value - 0.5f) * spawnArea.x, 50000, (Random.value - 0.5f) * spawnArea.z);
        numPickUps--;
        RaycastHit hit;
        // On a terrain hit, the blimp floats 100 to 4499 units above the hit point, because int
        // Random.Range excludes the maximum. With no hit, it gets an absolute height of 10000 to
        // 19999.
        if(Physics.Raycast(pos, Vector3.down, out hit, float.MaxValue)) {
          pos = hit.point;
          pos.y += Random.Range(100, 4500);
        } else {
          pos.y = Random.Range(10000, 20000);
        }
        CubePickUp clone = (CubePickUp)Instantiate(Main.instance.blimps[Random.Range(0, Main.instance.blimps.Length)]);
        clone.reward = reward;
        clone.transform.position = pos;
        // Blimps are parented to this mission, so hiding the mission also hides them.
        clone.transform.SetParent(transform);
      }
    }
  }

  public override void init() {
    Main.instance.freeMissionUI.mission = this;
    // With no current landing area, a random airport becomes home base and is written back to the
    // aircraft.
    if(Aircraft.activeAircraft.currentLandArea == null) {
      int randId = Random.Range(0, Main.instance.gameHandler.landingAreas.Length);
      Aircraft.activeAircraft.currentLandArea = homeBase = Main.instance.gameHandler.landingAreas[randId];
    } else {
      homeBase = Aircraft.activeAircraft.currentLandArea;
    }
    // The camera sits 50 up, 180 right and 100 forward of the spawn point in world axes. It looks
    // at the spawn point raised to 15 above the camera, so it tilts slightly upward.
    premissionCamPosition.transform.position = homeBase.spawnPoint.transform.position + (Vector3.up * 50) + (Vector3.right * 180) + (Vector3.forward * 100);
    Vector3 camlookat = homeBase.spawnPoint.position;
    camlookat.y = premissionCamPosition.position.y + 15;
    premissionCamPosition.transform.LookAt(camlookat);
    // base.init looks the spawn airport up by this ID when landSpawnPoint is unset.
    LandingAreaID = homeBase.areaID;
    base.init();
  }

  public override void MissionStarted() {
    if(gameMode == MissionType.FreeFlight) {
      reinitFreeMission();
      Main.instance.controls.actionButton.ID = "action";
      Main.instance.controls.actionButtonText.text = "Jump";
      Main.instance.controls.actionButton.gameObject.SetActive(true);
    }
    base.MissionStarted();
  }

  public override void gameResume() {
    Main.instance.controls.gameObject.SetActive(false);
    Aircraft.activeAircraft.gameObject.SetActive(true);
    Main.instance.freeMissionUI.gameObject.SetActive(true);
    Aircraft.activeAircraft.onGround = true;
    // Gear offset, subtracted below so the landing gear rests on the spawn point.
    Vector3 diff = Aircraft.activeAircraft.landingGear.position - Aircraft.activeAircraft.transform.position;
    // Physics is stopped before the teleport so leftover velocity cannot carry the aircraft away.
    Aircraft.activeAircraft.GetComponent<Rigidbody>().Sleep();
    Aircraft.activeAircraft.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    Aircraft.activeAircraft.GetComponent<Rigidbody>().velocity = Vector3.zero;
    Aircraft.activeAircraft.transform.position = Aircraft.activeAircraft.currentLandArea.spawnPoint.position - diff;
    Aircraft.activeAircraft.transform.rotation = Aircraft.activeAircraft.currentLandArea.spawnPoint.rotation;
    Aircraft.activeAircraft.init();
    Aircraft.activeAircraft.updateGround();
    Aircraft.activeAircraft.forceStop();
    Main.instance.cam.transform.SetParent(Aircraft.activeAircraft.transform);
    // The flight time so far is kept, as on quit, and keeps counting.
    GameData.star1[missionID] = -Mathf.FloorToInt(Main.instance.gameHandler.gameTimer);
    Main.instance.gameHandler.gameStarted = true;
    base.gameResume();
  }

  /// <summary>
  /// Hands over to the mission already stored in gameHandler.activeMission. It clears temporary UI,
  /// restores control and hides this object, then runs the other mission's init, puts it under the
  /// map and starts it.
  /// </summary>
  public void startOtherMission() {
    Main.instance.controls.clearTempUI();
    Main.instance.freeMissionUI.gameObject.SetActive(false);
    Aircraft.activeAircraft.toggleControl(true);
    Aircraft.activeAircraft.forceStart();
    gameObject.SetActive(false);
    Main.instance.gameHandler.activeMission.init();
    Main.instance.gameHandler.activeMission.transform.SetParent(Main.instance.map);
    Main.instance.gameHandler.activeMission.gameObject.SetActive(true);
    Main.instance.gameHandler.activeMission.MissionStarted();
  }

  public void reinitFreeMission() {
    gameObject.SetActive(true);
    Aircraft.activeAircraft.toggleControl(true);
    Aircraft.activeAircraft.forceStart();
    Main.instance.controls.clearTempUI();
    // The airport just landed at becomes home base, so it gets no mission.
    homeBase = Aircraft.activeAircraft.currentLandArea;
    // A new panel needs a full idleTimer stop.
    timer = idleTimer;
    // Caps airports with a real mission type at 3 or 4, because int Random.Range excludes 5.
    int randmax = Random.Range(3, 5);
    for(int i = 0; i < Main.instance.gameHandler.landingAreas.Length; i++) {
      LandingArea lad = Main.instance.gameHandler.landingAreas[i];
      if(homeBase.GetInstanceID() == lad.GetInstanceID()) {
        lad.missionType = FreeMissionType.None;
      } else {
        // Each other airport gets a 50% chance while the cap lasts. Markers are added even when
        // the drawn type is None, but only real types use up the cap.
        if(randmax > 0 && Random.value < 0.5f) {
          RadarObject marker = Main.instance.controls.addRadarObject(lad.spawnPoint, RadarObject.radarIcon.Airport);
          marker.important = true;
          LockObject lMarker = Main.instance.controls.addLockObject(lad.spawnPoint, lad.areaName);
          lad.missionType = lad.missionTypeList[Random.Range(0, lad.missionTypeList.Length)];
          if(lad.missionType != FreeMissionType.None) {
            randmax--;
          }
          // The lock icon follows the drawn type; None keeps the default icon.
          switch(lad.missionType) {
            case FreeMissionType.Delivery:
              lMarker.setCustomIcon(LockObject.CustomLockIcon.Delivery);
              break;
            case FreeMissionType.Emergency:
              lMarker.setCustomIcon(LockObject.CustomLockIcon.Emergency);
              break;
            case FreeMissionType.Transport:
              lMarker.setCustomIcon(LockObject.CustomLockIcon.Transport);
              break;
          }
        }
      }
    }
    homeBase.missionType = FreeMissionType.None;
    // Completions and checkpoints route back here through activeMission.
    Main.instance.gameHandler.activeMission = this;
    canShowMissionPanel = false;
    gameObject.SetActive(true);
  }

  /// <summary>
  /// Runs on each frame of a valid stop. The Min caps a timer that grew in flight: at 30, the first
  /// frame brings it back to 2, then it counts down to zero.
  /// </summary>
  void validLanding() {
    count = true;
    if(timer <= 0) {
      // Cleared so the panel is generated once until the aircraft flies again.
      canShowMissionPanel = false;
      Aircraft.activeAircraft.toggleControl(false);
      Aircraft.activeAircraft.forceStop();
      Main.instance.freeMissionUI.generateMissions(Aircraft.activeAircraft.currentLandArea.missionType);
    } else {
      timer = Mathf.Min(idleTimer, timer - Time.deltaTime);
    }
  }

  public override void restartGame() {
    if(gameMode == MissionType.FreeFlight) {
      GameData.star1[missionID] = -Mathf.FloorToInt(Main.instance.gameHandler.gameTimer);
    } else {
      // Outside FreeFlight, a restart respawns the aircraft instead of storing time.
      Aircraft.activeAircraft.respawn();
    }
    GameData.save();
    base.restartGame();
  }

  public override void quitGame() {
    if(gameMode == MissionType.FreeFlight) {
      GameData.star1[missionID] = -Mathf.FloorToInt(Main.instance.gameHandler.gameTimer);
    }
    GameData.save();
    base.quitGame();
  }

  void Update() {
    if(Main.instance.gameHandler.isPaused) {
      return;
    }
    // Stores periodic respawn points; acts only when saveTimerDelay is positive.
    checkSaveDelay();

    if(gameMode == MissionType.FreeFlight) {
      // Each hint plays once after the game starts: the first at once, then one every four
      // seconds. Unscaled time keeps the gap independent of time scale.
      if(Main.instance.gameHandler.gameStarted && messageQueue < messages.Length) {
        if(messageTimer <= 0) {
          Main.instance.controls.updateRadioText(messages[messageQueue], 4);
          messageQueue++;
          messageTimer = 4;
        } else {
          messageTimer -= Time.unscaledDeltaTime;
        }
      }

      if(canShowMissionPanel) {
        count = false;
        // A landing counts when the aircraft has armor left, is on the ground, is fully stopped
        // and is at an airport whose type is not None.
        if(Aircraft.activeAircraft.armor > 0 && Aircraft.activeAircraft.onGround == true && Aircraft.activeAircraft.speed == 0 && Aircraft.activeAircraft.currentLandArea != null && Aircraft.activeAircraft.currentLandArea.missionType != FreeMissionType.None) {
          validLanding();
        }
        if(!count) {
          timer += Time.deltaTime;
        }
      } else {
        // The aircraft must be airborne at or above minAirSpeed before a landing can open the
        // panel.
        if(Aircraft.activeAircraft.onGround == false && Aircraft.activeAircraft.speed >= Aircraft.activeAircraft.minAirSpeed) {
          canShowMissionPanel = true;
        }
      }
    } else {
      // Awards 10 coins about once per second; any fraction over one second is dropped on reset.
      if(timer >= 1) {
        Main.instance.controls.addCoin(10);
        timer = 0;
      } else {
        timer += Time.deltaTime;
      }
    }
  }
}
