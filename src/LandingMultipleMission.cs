/*
 * Multi-stop landing mission: the aircraft must stop at each airport in destinationID in order,
 * waiting the matching waitTime at each. init resolves the IDs into targets, skipping unknown
 * ones, and points one lock marker and one radar marker at the first. validLanding advances
 * landingQueue, moves both markers, plays the next announcement, and completes the mission after
 * the last stop. announcements and waitTime are indexed by landingQueue, so they need one entry
 * per resolved target.
 */
using UnityEngine;
using System.Collections.Generic;
public class LandingMultipleMission : MissionObject {
  public string[] destinationID;
  public string[] announcements;
  public float[] waitTime;
  List<LandingArea> targets = new List<LandingArea>();
  LandingArea current;
  LockObject lockObject;
  RadarObject radar;
  /// <summary>
  /// Index into targets of the next stop; it equals targets.Count when all are done.
  /// </summary>
  int landingQueue;
  bool count;
  float timer;
  float idleTimer = 2;

  void Start() {

  }

  public override void init() {
    foreach(string s in destinationID) {
      LandingArea la = Main.instance.gameHandler.getlandingArea(s);
      if(la != null) {
        targets.Add(la);
      }
    }
    current = targets[landingQueue];
    // Each stop has its own hold time; waitTime {2, 5} means two seconds at the first airport and
    // five at the second.
    idleTimer = waitTime[landingQueue];

    lockObject = Main.instance.controls.addLockObject(current.spawnPoint, current.areaName);
    radar = Main.instance.controls.addRadarObject(current.spawnPoint, RadarObject.radarIcon.Airport);
    radar.important = true;

    base.init();
  }

  public override void MissionStarted() {
    base.MissionStarted();
    // Empty announcements are skipped.
    if(announcements[landingQueue].Length > 0)
      Main.instance.controls.updateRadioText(announcements[landingQueue], 10);
  }

  public override void gameCompleted() {
    Aircraft.activeAircraft.GetComponent<AutoAircraftControl>().enabled = false;
    base.gameCompleted();
  }

  void validLanding() {
    count = true;
    if(timer <= 0) {
      // Advances only after the hold time has run out.
      landingQueue++;
      if(landingQueue == targets.Count) {
        Aircraft.activeAircraft.toggleControl(false);
        Aircraft.activeAircraft.forceStop();
        gameCompleted();
      } else {
        current = targets[landingQueue];
        radar.target = current.spawnPoint;
        lockObject.target = current.spawnPoint;
        lockObject.Name.text = current.areaName;
        idleTimer = waitTime[landingQueue];
        if(announcements[landingQueue].Length > 0)
          Main.instance.controls.updateRadioText(announcements[landingQueue], 10);
      }
    } else {
      // The Min caps a timer that grew while flying, so each stop needs the full hold time.
      timer = Mathf.Min(idleTimer, timer - Time.deltaTime);
    }
  }

  void Update() {
    if(Main.instance.gameHandler.isPaused) {
      return;
    }
    checkSaveDelay();
    count = false;
    if(Aircraft.activeAircraft.armor > 0 && Aircraft.activeAircraft.onGround == true && Aircraft.activeAircraft.speed == 0) {
      // After an engine failure, any full stop completes the current stop.
      if(Aircraft.activeAircraft.engineFail) {
        validLanding();
        return;
      }
      if(current == null) {
        return;
      }

      if(Aircraft.activeAircraft.currentLandArea != null) {
        if(landingQueue < targets.Count && current.GetInstanceID() == Aircraft.activeAircraft.currentLandArea.GetInstanceID()) {
          validLanding();
        }
      }
    }

    if(!count) {
      timer += Time.deltaTime;
    }
  }
}
