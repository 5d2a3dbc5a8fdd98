/*
 * Landing mission: the player passes an ordered list of checkpoints, if there are any, then must
 * stop at the target airport. init resolves the target from destinationID, creates one lock
 * marker, and starts either the airport marker or the first checkpoint. Each collectObjective call
 * destroys the current checkpoint and starts the next. After the last one, it points the lock
 * marker at the airport, or completes the mission when there is no target. Update checks for a
 * full stop each frame, and validLanding completes the mission after the stop has lasted idleTimer
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class LandingMission : MissionObject {
  public string destinationID;
  public LandingArea target;
  public List<GuideHandler> checkpoints;
  GuideHandler currentCheckpoint;
  /// <summary>
  /// Index of the current checkpoint and the count already passed; it equals checkpoints.Count once
  /// all are done.
  /// </summary>
  public int checkpointCount;
  bool count;
  float timer;
  float idleTimer = 2;
  LockObject lockObject;
  void Start() {

  }

  public override void init() {
    if(target == null) {
      target = Main.instance.gameHandler.getlandingArea(destinationID);
    }

    gameMode = MissionType.Landing;
    // The lock marker is created only once; with no target, it points at this object with an empty
    // name.
    if(lockObject == null)
      if(target == null) {
        lockObject = Main.instance.controls.addLockObject(transform, string.Empty);
      } else {
        lockObject = Main.instance.controls.addLockObject(target.spawnPoint, target.areaName);
      }
    // Without checkpoints, the airport is the guide from the start. With them, the lock marker is
    // hidden, the checkpoint at checkpointCount is started, and those from index 1 on are hidden.
    if(checkpoints.Count == 0) {
      lockObject.bendObject = true;
      RadarObject marker = Main.instance.controls.addRadarObject(target.spawnPoint, RadarObject.radarIcon.Airport);
      marker.important = true;
    } else {
      lockObject.gameObject.SetActive(false);

      currentCheckpoint = checkpoints[checkpointCount];
      currentCheckpoint.init();
      for(int i = 1; i < checkpoints.Count; i++) {
        checkpoints[i].gameObject.SetActive(false);
      }
    }
    base.init();
  }

  public override void collectObjective(GameObject obj) {
    // Incremented first so it names the next checkpoint: after the second of three it is 2, and
    // checkpoints[2] is started.
    checkpointCount++;
    if(currentCheckpoint != null) {
      Destroy(currentCheckpoint.gameObject);
    }
    if(checkpointCount < checkpoints.Count) {
      currentCheckpoint = checkpoints[checkpointCount];
      currentCheckpoint.init();
      lockObject.target = currentCheckpoint.transform;
    } else {
      if(target == null) {
        if(freeMission == null && flyThrough == null) {
          Aircraft.activeAircraft.GetComponent<AutoAircraftControl>().enabled = true;
        }
        gameCompleted();
      } else {
        lockObject.bendObject = true;
        lockObject.gameObject.SetActive(true);
        lockObject.target = target.spawnPoint;
        RadarObject marker = Main.instance.controls.addRadarObject(target.spawnPoint, RadarObject.radarIcon.Airport);
        marker.important = true;
      }
    }
    base.collectObjective(obj);
  }

  public override void gameCompleted() {
    Aircraft.activeAircraft.GetComponent<AutoAircraftControl>().enabled = false;
    base.gameCompleted();
  }

  /// <summary>
  /// Completes only after idleTimer seconds of continuous stop; the Min caps a timer that grew
  /// while flying.
  /// </summary>
  void validLanding() {
    count = true;
    if(timer <= 0) {
      Aircraft.activeAircraft.toggleControl(false);
      Aircraft.activeAircraft.forceStop();
      gameCompleted();
    } else {
      timer = Mathf.Min(idleTimer, timer - Time.deltaTime);
    }
  }

  void Update() {
    if(Main.instance.gameHandler.isPaused) {
      return;
    }
    checkSaveDelay();
    count = false;
    // After an engine failure, any full stop on the ground counts, even away from the target.
    if(Aircraft.activeAircraft.armor > 0 && Aircraft.activeAircraft.onGround == true && Aircraft.activeAircraft.speed == 0) {
      if(Aircraft.activeAircraft.engineFail) {
        validLanding();
        return;
      }
      if(target == null) {
        return;
      }
      if(Aircraft.activeAircraft.currentLandArea != null) {
        // The target counts only after every checkpoint has been passed.
        if(checkpointCount == checkpoints.Count) {
          if(target.GetInstanceID() == Aircraft.activeAircraft.currentLandArea.GetInstanceID()) {
            validLanding();
          }
        }
      }
    }

    if(!count) {
      timer += Time.deltaTime;
    }
  }
}
