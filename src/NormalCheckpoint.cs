/*
 * Checkpoint that missions start one at a time. init turns its radar dot green and arms it.
 * triggered works only while armed: it may fail the engine or store a respawn point, then greys
 * the dot, plays the pass text and sound, and calls the active mission's collectObjective.
 */
using UnityEngine;

public class NormalCheckpoint : GuideHandler {
  public bool brokeEngine;
  public bool savePosition;
  /// <summary>
  /// Set by init and cleared after the first trigger, so the mission is told only once.
  /// </summary>
  bool canTrigger;
  public string passText = "Good Job!";
  RadarObject radar;
  void Start() {
    if(radar == null) {
      radar = Main.instance.controls.addRadarObject(transform, RadarObject.radarIcon.pointGrey);
    }
  }

  void Awake() {
  }
  public override void init() {
    // init may run before Start, so both create the radar when it is missing.
    if(radar == null) {
      radar = Main.instance.controls.addRadarObject(transform, RadarObject.radarIcon.pointGrey);
    }
    radar.spriteID = RadarObject.radarIcon.PointGreen;
    radar.updateSprite();
    radar.important = true;
    gameObject.SetActive(true);
    canTrigger = true;
    base.init();
  }
  public override void triggered() {
    if(canTrigger) {
      if(brokeEngine) {
        Aircraft.activeAircraft.engineFailInit();

      }
      if(savePosition) {
        Main.instance.gameHandler.activeMission.haveCheckPoint = true;
        Main.instance.gameHandler.activeMission.respawnPos = Aircraft.activeAircraft.transform.position;
        if(Aircraft.activeAircraft.groundHeight <= 400) {
          // Respawn height is raised to at least 400 above ground; at ground height 150 it goes up
          // 250.
          Main.instance.gameHandler.activeMission.respawnPos.y += 400 - Aircraft.activeAircraft.groundHeight;
        }
        Main.instance.gameHandler.activeMission.respawnFwd = Aircraft.activeAircraft.transform.forward;
      }
      radar.spriteID = RadarObject.radarIcon.pointGrey;
      radar.updateSprite();
      radar.important = false;
      Main.instance.controls.updateRadioText(passText, 9);
      AudioManager.manager.playSfx2D(AudioManager.manager.checkpointSfx);
      Main.instance.gameHandler.activeMission.collectObjective(gameObject);
      canTrigger = false;
    }
    base.triggered();
  }
  void Update() {
  }
}
