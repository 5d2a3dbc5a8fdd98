/*
 * Base class for missions, holding their settings and the flow shared by subclasses. init places
 * the aircraft at its landing area or air spawn and aims the pre-mission camera. When the mission
 * runs inside a free mission, init only takes a respawn point instead. MissionStarted shows the
 * description and enables Update, checkSaveDelay periodically stores the respawn point that
 * retryGame uses, and gameCompleted pays out stars and currency. A nested mission instead pays
 * coins and hands control back to the free mission.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class MissionObject : MonoBehaviour {
  [TextArea]
  public string missionName;
  public string missionDesc;
  public enum MissionType {
    FreeFlight,
    Landing,
    Race,
    Destroy,
    Formation,
    Escort,
    StuntMode,
    Survive
  }
  public int missionID;
  public string recommended;
  public MissionType gameMode;
  public HangarHandler.AircraftSet ValidAircrafts;
  public ShopItemAircraft[] customAircrafts;
  public HangarHandler.WeaponSet ValidWeapons;
  public string LandingAreaID;
  public LandingArea landSpawnPoint;
  public int seatRequirement;
  public Transform airSpawnPoint;
  public Transform premissionCamPosition;
  public FlyThrough flyThrough;
  /// <summary>
  /// Set when this mission runs inside free flight; init and gameCompleted branch on it.
  /// </summary>
  public FreeMission freeMission;
  public Vector3 respawnPos;
  public Vector3 respawnFwd;
  public bool haveCheckPoint;
  public bool isSpecial;
  /// <summary>
  /// Set by retryGame; a retried run loses star two.
  /// </summary>
  private bool hasRetry;
  [SerializeField]
  public int rewardStar1 = 100;
  [SerializeField]
  public int rewardStar2 = 100;
  [SerializeField]
  public int rewardStar3 = 100;
  public int previewSpriteID = 51;
  public bool collectGem;
  public Transform gemLocation;
  [SerializeField]
  bool disableBend;
  public bool showHealth;
  /// <summary>
  /// Seconds between automatic respawn saves; zero or below disables them.
  /// </summary>
  public float saveTimerDelay = -1;
  /// <summary>
  /// Countdown to the next save: the first check comes after 15 seconds, later ones every
  /// saveTimerDelay.
  /// </summary>
  float saveDuration = 15;
  [Range(0.0f, 0.9999f)]
  public float timeOfTheDay = 0.3f;
  public float timeStep = 0.003f;

  void Start() {

  }

  public virtual void init() {
    gameObject.SetActive(true);
    // The bend setting is applied only outside low quality.
    if(!GameData.lowQuality)
      Main.instance.cam.curveWorld.bIsDisabled = disableBend;
    if(freeMission == null) {
      // An inspector-set area wins; otherwise LandingAreaID is looked up. With neither, the
      // aircraft starts in the air at airSpawnPoint.
      if(landSpawnPoint == null) {
        landSpawnPoint = Main.instance.gameHandler.getlandingArea(LandingAreaID);
      }
      if(landSpawnPoint == null) {
        Aircraft.activeAircraft.transform.position = airSpawnPoint.position;
        Aircraft.activeAircraft.transform.rotation = airSpawnPoint.rotation;
        Aircraft.activeAircraft.onGround = false;
      } else {
        Aircraft.activeAircraft.onGround = true;
        // The gear offset is subtracted so the landing gear, not the origin, sits on the spawn
        // point.
        Vector3 diff = Aircraft.activeAircraft.landingGear.position - Aircraft.activeAircraft.transform.position;
        Aircraft.activeAircraft.GetComponent<Rigidbody>().Sleep();
        Aircraft.activeAircraft.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        Aircraft.activeAircraft.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Aircraft.activeAircraft.transform.position = landSpawnPoint.spawnPoint.position - diff;
        Aircraft.activeAircraft.transform.rotation = landSpawnPoint.spawnPoint.rotation;
      }
      Main.instance.cam.transform.SetParent(premissionCamPosition);
      Main.instance.cam.transform.localPosition = Vector3.zero;
      Main.instance.cam.transform.localRotation = Quaternion.identity;
      Main.instance.sun.timeOfTheDay = timeOfTheDay;
      Main.instance.sun.timeStep = timeStep;
      Main.instance.sun.init();
    } else {
      // A nested mission respawns at the free mission's checkpoint if it has one, otherwise 400
      // above the current position. It always counts as having a checkpoint, so canRetry returns
      // true.
      if(freeMission.haveCheckPoint) {
        respawnPos = freeMission.respawnPos;
        respawnFwd = freeMission.respawnFwd;
      } else {
        respawnPos = Aircraft.activeAircraft.transform.position + (Vector3.up * 400);
        respawnFwd = Aircraft.activeAircraft.transform.forward;
      }
      haveCheckPoint = true;
    }
    if(gemLocation != null) {
      GameObject gem = (GameObject)Instantiate(Main.instance.gemObject, gemLocation.position, Quaternion.identity);
      gem.transform.SetParent(transform);
      // Cleared so a later init spawns no second gem.
      gemLocation = null;
    }
    Aircraft.activeAircraft.updateGround();
  }

  public void checkSaveDelay() {
    if(saveTimerDelay > 0) {
      if(saveDuration <= 0) {
        if(!Aircraft.activeAircraft.almostOutBound) {
          if(Aircraft.activeAircraft.armor > 0) {
            // A position is saved only in bounds, with armor left and at least 400 above ground.
            if(Aircraft.activeAircraft.groundHeight >= 400) {
              respawnPos = Aircraft.activeAircraft.transform.position;
              respawnFwd = Aircraft.activeAircraft.transform.forward;
              haveCheckPoint = true;
            }
          }
        }
        // The countdown restarts whether or not a position was saved.
        saveDuration = saveTimerDelay;
      } else {
        saveDuration -= Time.deltaTime;
      }
    }
  }

  public virtual void retryGame() {
    Main.instance.AnalyticsLogEvent("Game", "Level " + missionID + " Retry", string.Empty, 0);
    AudioManager.manager.playBattleMusic();
    if(GameData.inGameAds) {
      // offerTime is compared in ticks; the banner appears only after it has passed.
      if(GameData.offerTime < System.DateTime.Now.Ticks) {
        AVAdMobManager.showBanner();
      }
    }
    hasRetry = true;
    GameHandler.gameFinished = false;
    Aircraft.activeAircraft.transform.position = respawnPos;
    // The vertical part is dropped so the aircraft respawns level, facing the stored heading.
    respawnFwd.y = 0;
    Aircraft.activeAircraft.transform.rotation = Quaternion.LookRotation(respawnFwd);
    Main.instance.cam.transform.SetParent(Aircraft.activeAircraft.transform);
    Main.instance.cam.transform.position = Aircraft.activeAircraft.camPosTarget.position;
    Main.instance.cam.transform.LookAt(Aircraft.activeAircraft.camLookTarget.position);
    Aircraft.activeAircraft.respawn();
    Main.instance.controls.updateSpeedButton();
    Aircraft.activeAircraft.engineAudio.Play();
  }

  public virtual bool canRetry() {
    return haveCheckPoint;
  }

  public virtual void gameResume() {
  }

  public virtual void gameCompleted() {
    if(freeMission == null) {
      GameHandler.gameFinished = true;
      Aircraft.activeAircraft.stopFireWeapon1();
      int reward = 0;
      // A first completion, when star1 is 0, pays the full reward; a repeat pays a tenth, so 100
      // becomes 10.
      if(GameData.star1[missionID] == 0) {
        if(missionID == 6) {
          Main.instance.missionMenu.showAdvert = true;
          GameData.startCountDown();
        }
        reward += rewardStar1;
      } else {
        reward += Mathf.FloorToInt((float)rewardStar1 * 0.1f);
      }
      GameData.star1[missionID] = 1;
      Main.instance.AnalyticsLogEvent("Game", "Level " + missionID + " Star1 earned", string.Empty, 0);
      Main.instance.missionCompleted.setStar(1);

      // Star two requires finishing without a retry.
      if(!hasRetry) {
        Main.instance.AnalyticsLogEvent("Game", "Level " + missionID + " Star2 earned", string.Empty, 0);
        reward += rewardStar2;
        GameData.star2[missionID] = 1;
        Main.instance.missionCompleted.setStar(2);
      }
      if(collectGem) {
        Main.instance.AnalyticsLogEvent("Game", "Level " + missionID + " Star3 earned", string.Empty, 0);
        reward += rewardStar3;
        GameData.star3[missionID] = 1;
        // The gem star shows in slot 2 when star two was lost.
        Main.instance.missionCompleted.setStar(hasRetry ? 2 : 3);
      }
      Main.instance.AnalyticsLogEvent("Game", "Level " + missionID + " Completed", string.Empty, 0);
      GameData.special[missionID] = isSpecial;
      GameData.currency += reward;
      Main.instance.missionCompleted.init();
      Main.instance.missionCompleted.setReward(reward);
      GameData.firstTry = false;
      GameData.save();

      // Without a fly-through, the player vehicles are disabled; with one, the aircraft is frozen
      // and flyThrough takes over.
      if(flyThrough == null) {
        if(Main.instance.gameHandler.airplane != null)
          Main.instance.gameHandler.airplane.disabled();
        if(Main.instance.gameHandler.skyDiver != null)
          Main.instance.gameHandler.skyDiver.disabled();
      } else {
        if(Main.instance.gameHandler.airplane != null)
          Main.instance.gameHandler.airplane.enabled = false;
        if(Main.instance.gameHandler.skyDiver != null)
          Main.instance.gameHandler.skyDiver.disabled();
        Aircraft.activeAircraft.enableControl = false;
        Aircraft.activeAircraft.enabled = false;
        flyThrough.init();
      }
      Main.instance.controls.gameObject.SetActive(false);
      // Stops this mission's Update after completion.
      enabled = false;
    } else {
      // A nested mission stores no stars: it pays rewardStar1 as coins, reactivates the free
      // mission and destroys itself.
      Main.instance.controls.addCoin(rewardStar1);
      Main.instance.controls.freeMissionCompleteRewardTxt.text = "$ " + rewardStar1;
      Main.instance.controls.initFreeMissionComplete();
      Main.instance.gameHandler.activeMission = freeMission;
      GameData.save();
      freeMission.reinitFreeMission();
      Destroy(gameObject);

    }
  }

  public virtual void MissionStarted() {
    Main.instance.controls.updateRadioText(missionDesc, 9);
    enabled = true;
  }

  public virtual void quitGame() {
  }

  public virtual void restartGame() {
  }

  public virtual void collectObjective(GameObject obj) { }
}
