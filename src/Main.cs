/*
 * Acts as the central controller, reached through the static instance set in Awake. Start copies
 * screen references from the UI manager, links the sun, horizon and splash objects to the camera,
 * loads saved data and opens the main menu. Most screen methods call hideAll first and then enable
 * only their own panel, the hangar object and the top bar. Button components send string IDs to
 * onButtonDown, onButtonUp and onButtonPress, which route them to the aircraft, the game handler,
 * screens, settings and purchases.
 */
using UnityEngine;

public class Main : MonoBehaviour {
	
	public static Main instance;
	
	private Rect UVRect = new Rect(0,0,1,1);
	
	public GameObject gemObject;
	
	public CubePickUp[] blimps;
	
	public GameControl controls;
	public GameCamera cam;
	
	public UIManager _UIManager; 
	
	public tk2dCamera UICam;
	public SunHandler sun;
	public LockObject lockObject;
	public RadarObject radarObject;
	public ExplodeObject explodeObject;
	public Transform map;
	public Texture overlayTexture;
	
	public GameHandler gameHandler;
	public HangarUI hangarUI;
	public HangarHandler hangarHandler;
	public MainMenuHandler mainMenu;
	public PremissionScript premission;
	public MissionCompleted missionCompleted;
	public MissionsMenu missionMenu;
	public FreeMissionUI freeMissionUI;
	public IAPManager IAPScreen;
	public SettingsHandler settingScreen;
	public SpecialOfferHandler specialOffer;
	public FailedScreenHandler failedScreen;
	public GameObject pauseMenu;
	
	
	private float delay = 0.0f;
	/// <summary>
	/// True while the plane is being flown and false while the sky diver is out; only the "action"
	/// case and initGame change it.
	/// </summary>
	bool airplaneMode = true;
	
	public MissionObject activeMission;
	
	void Start () {




		// These assignments replace any inspector values, and hideAll uses every one of them, so
		// they must run before the first screen change below.
		UICam= _UIManager.UICam;  
		controls = _UIManager.gameControl;
		mainMenu = _UIManager.mainMenu;
		hangarUI = _UIManager.hangarUI;
		premission = _UIManager.premission;
		missionCompleted = _UIManager.missionCompleted; 
		missionMenu = _UIManager.missionMenu;
		freeMissionUI = _UIManager.freeMissionUI;
		failedScreen = _UIManager.failedScreen;
		IAPScreen = _UIManager.IAPScreen;
		settingScreen = _UIManager.settingScreen;
		specialOffer = _UIManager.specialOffer; 
		pauseMenu = _UIManager.pauseMenu;

		// hideAll toggles sun.sun and sun.moon, so the camera's sun and moon must be wired in here
		// before initMainMenu calls it.
		sun = gameHandler.sun;
		map = gameHandler.map;
		sun.sun = cam.sun;
		sun.moon = cam.moon;
		sun.flare = cam.flare;
		cam.horizon = gameHandler.horizon;
		cam.waterSplash = gameHandler.waterSplash;
		GameData.load();

		_UIManager.updateTopBar();

		initMainMenu();
		
		AnalyticsLogEvent("Game", "Started the game");
		
		JRPluginsHandler.registerWeeklyNotification("Clear for lift off!", 0 , 30, 12, 2);
		JRPluginsHandler.registerWeeklyNotification("Clear for lift off!", 1 , 30, 12, 5);
		JRPluginsHandler.registerMonthlyNotification("No.1 Flight Pilot!", 2, 00, 16, 31);
		JRPluginsHandler.registerMonthlyNotification("No.1 Flight Pilot!", 3, 00, 16, 1);
		JRPluginsHandler.registerMonthlyNotification("No.1 Flight Pilot!", 4, 00, 16, 2);
		
	}
	
	void OnApplicationPause (bool pauseStatus) {
	}


	/// <summary>
	/// Time scale is reset to 1 here and in most screen inits, which undoes the double speed that
	/// timeBoost can leave on.
	/// </summary>
	public void initHangar(){
		AnalyticsLogScreen("hangar screen");
		Time.timeScale = 1;
		hideAll();
		hangarHandler.initPlaneChooser();
		
		_UIManager.topBar.SetActive(true);
		hangarUI.gameObject.SetActive(true);
		hangarUI.showHanggarUI();

		AudioManager.manager.playMenuMusic();
	}
	
	/// <summary>
	/// Starts a run. airplaneMode goes back to true so the first action press leaves the plane.
	/// Then all screens are hidden, music stops and gameHandler.init sets up the game.
	/// </summary>
	public void initGame(){
		
		_UIManager.recordUI.init();
		
		Time.timeScale = 1;
		SunHandler.dynamicAudio = true;
		airplaneMode = true;
		hideAll();
		AudioManager.manager.stopMusic();
			
		gameHandler.init();
	}
	public void initMainMenu(){
		AnalyticsLogScreen("main menu screen");
		Time.timeScale = 1;
		AudioManager.manager.playMenuMusic();
		hideAll();
		hangarHandler.init();
		mainMenu.init();
		
		
		_UIManager.topBar.SetActive(true);
	}
	
	/// <summary>
	/// Unlike the other menu inits, this leaves the time scale and music unchanged; only the panel,
	/// the hangar object and the top bar are shown.
	/// </summary>
	public void initSettings(){
		
		AnalyticsLogScreen("settings screen");
		
		
		
		hideAll();
		
		settingScreen.init();
		
		
		hangarHandler.gameObject.SetActive(true);
		_UIManager.topBar.SetActive(true);
	}
	
	public void initMissionsMenu(){
		
		AnalyticsLogScreen("mission screen");
		Time.timeScale = 1;
		
		hideAll();
		missionMenu.init();

		hangarHandler.gameObject.SetActive(true);
		_UIManager.topBar.SetActive(true);
		AudioManager.manager.playMenuMusic();
	}
	
	/// <summary>
	/// Skips hideAll so the game scene stays active behind the panel. Only the controls and pause
	/// menu are turned off, and the reason text is set before failedScreen.init shows the panel and
	/// the retry button.
	/// </summary>
	public void initFailedScreen(string reason){
		
		AnalyticsLogScreen("failed screen");
		
		AudioManager.manager.playFailMusic();
		cam.resetCameraSetting();
		cam.transform.SetParent(instance.map);
		controls.gameObject.SetActive(false);
		failedScreen.reasonText.text = reason;
		pauseMenu.gameObject.SetActive(false);
		failedScreen.init();
	}
	
	public void initCoinsIAP(){
		AnalyticsLogScreen("IAP coins screen");
		hideAll();
		IAPScreen.initCoinShop();
		hangarHandler.gameObject.SetActive(true);
		_UIManager.topBar.SetActive(true);
	}
	
	public void initPlanesIAP(){
		AnalyticsLogScreen("IAP planes screen");
		hideAll();
		IAPScreen.initPlaneShop();
		hangarHandler.gameObject.SetActive(true);
		_UIManager.topBar.SetActive(true);
	}
	
	public void initSpecialOffer(){
		AnalyticsLogScreen("IAP offers screen");
		hideAll();
		specialOffer.init();
		hangarHandler.gameObject.SetActive(true);
		_UIManager.topBar.SetActive(true);
	}

	/// <summary>
	/// Logs the start of the purchase with the store item ID, then hands that ID to the billing
	/// plugin; the result is not handled in this method.
	/// </summary>
	public void purchasePremium(string itemID){
		
		AnalyticsLogEvent("IAP", "Purchase started", itemID);
		AVOpenIAB.purchaseItem(itemID);
	}

	
	/// <summary>
	/// Called first by every screen change except initFailedScreen. It hides the banner, disables
	/// and resets the camera and moves it under this object, then deactivates every panel, the
	/// game, the hangar and the top bar.
	/// </summary>
	void hideAll(){
		
		AVAdMobManager.hideBanner();
		cam.enabled = false;
		cam.resetCameraSetting();
		cam.transform.SetParent(this.transform);
		freeMissionUI.gameObject.SetActive(false);
		premission.gameObject.SetActive(false);
		sun.sun.gameObject.SetActive(false);
		sun.moon.gameObject.SetActive(false);
		controls.gameObject.SetActive(false);
		gameHandler.gameObject.SetActive(false);
		hangarHandler.gameObject.SetActive(false);
		hangarUI.gameObject.SetActive(false);
		mainMenu.gameObject.SetActive(false);
		missionMenu.gameObject.SetActive(false);
		missionCompleted.gameObject.SetActive(false);
		failedScreen.gameObject.SetActive(false);
		IAPScreen.gameObject.SetActive(false);
		settingScreen.gameObject.SetActive(false);
		specialOffer.gameObject.SetActive(false);
		pauseMenu.gameObject.SetActive(false);
		_UIManager.topBar.SetActive(false);
		

	}

	
	void Awake(){
		instance = this;
	}
	
	public void AnalyticsLogScreen(string title){
		GoogleAnalyticsV3.instance.LogScreen(title);
	}
	
	public void AnalyticsLogEvent(string category, string action, string label = "", long value = 0){
		GoogleAnalyticsV3.instance.LogEvent(category, action, label, value);
	}
	
	/// <summary>
	/// Hold buttons: onButtonDown starts firing or boosting and onButtonUp stops it; any other ID
	/// is ignored.
	/// </summary>
	public void onButtonDown(string id){

		switch (id) {
		case "fire weapon 1": 
				Aircraft.activeAircraft.fireWeapon1();
				break;
		case "booster":
			Aircraft.activeAircraft.boostStart();
			break;
		}

	}
	
	public void onButtonUp(string id){
		switch (id) {
		case "fire weapon 1": 
			Aircraft.activeAircraft.stopFireWeapon1();
				break;
		case "booster":
			Aircraft.activeAircraft.boostEnd();
			break;
		}
	}
	
	public void onButtonPress(string id){
			switch (id) {
			case "LandingGear":
				Aircraft.activeAircraft.toggleLandingGear();
			break;
			case "action":
				// Swaps between the plane and the sky diver. From the plane, the plane is disabled
				// and the diver is placed 1 below and 1.5 to the right of it in world space,
				// facing the same way and watching it. The next press opens the parachute. Setting
				// true before the final flip leaves airplaneMode false, so a later press, once
				// isParachute is set, hides the diver and restarts the plane.
				if(airplaneMode){
					gameHandler.airplane.disabled();
					gameHandler.skyDiver.transform.position = gameHandler.airplane.transform.position - Vector3.up + Vector3.right * 1.5f;
					gameHandler.skyDiver.transform.rotation = gameHandler.airplane.transform.rotation;
					gameHandler.skyDiver.lookTarget = gameHandler.airplane.transform;
					gameHandler.skyDiver.init();
				}else{
					if(gameHandler.skyDiver.isParachute){
						gameHandler.skyDiver.gameObject.SetActive(false);
						gameHandler.airplane.init();
					}
					else {
						gameHandler.skyDiver.deployParachute();
						airplaneMode = true;
					}
				}
					airplaneMode = !airplaneMode;
					break;
			case "selectPlane":
					hangarHandler.selectPlane();
					break;
			case "hangarButton":
					initHangar();
					break;
			case "hangarButtonResume":
					hangarHandler.hangarResumeAble();
					initHangar();
					break;
			case "quitMission":
					gameHandler.activeMission.quitGame(); 
					ServerManager.targetRole = ServerManager.Roles.None;
					ServerManager.instance.updateRoles();
					initMissionsMenu();
					break;
			// Only on the first try does this act as selectPlane, clearing and saving firstTry so
			// that later presses open the missions menu.
			case "missionButton":
				if(GameData.firstTry)
				{
					onButtonPress("selectPlane");
					GameData.firstTry = false;
					GameData.save();
				}else{
					initMissionsMenu();
				}
			
					break;
			// An interstitial shows only when in-game ads are on and offerTime, compared in
			// DateTime ticks, has already passed; the missions menu opens either way.
			case "confirmComplete":

							_UIManager.recordUI.endRecording();
							if(GameData.inGameAds){
								if(GameData.offerTime < System.DateTime.Now.Ticks){
									AVAdMobManager.showInterstitial();
								}
							}
							initMissionsMenu();
					break;
			case "toggleRadarZoom":
					
				break;
			// Starts only once calibrated, and stores the negated current tilt on y as the neutral
			// control value.
			case "playMission":
				if(PremissionScript.isCalibrated()){
					GameData.calibrateValue = -Input.acceleration.y;
					premission.gameObject.SetActive(false);
					ServerManager.instance.updateRoles();
					gameHandler.startGame();
				}
					break;
			// Stunt missions restart in place with the pause and fail panels hidden. Other modes
			// go through initGame, which hides every screen and reinitialises the game handler.
			case "restart":
					_UIManager.recordUI.endRecording();
					gameHandler.activeMission.restartGame();
					if(gameHandler.activeMission.gameMode == MissionObject.MissionType.StuntMode){
						pauseMenu.SetActive(false);
						failedScreen.gameObject.SetActive(false);						
						gameHandler.activeMission.init();
						gameHandler.startGame();
					}else  initGame();
					break;
				
			case "initGame":
				initGame();
				break;
			// Freezes or runs the day cycle. At 0.02 per second, SunHandler takes 50 seconds of
			// game time for a full day.
			case "toggleTime":
				if(sun.timeStep == 0)  sun.timeStep = 0.02f;
				else sun.timeStep = 0;
					break;
					
			case "initCoinIAP":
				initCoinsIAP();
					break;
			case "initPlaneIAP":
				initPlanesIAP();
					break;
					
			case "initMainMenu":
				initMainMenu();
					break;
					
			case "initHangar":
				initHangar();
					break;
			case "initSettings":
				initSettings();
				break;
				
			case "initSpecialOffer":
				initSpecialOffer();
				break;
			case "toggleInvert":
				settingScreen.toggleInvert();
				break;
			case "toggleAudio":
				settingScreen.toggleSfx();
			break;	
			case "toggleMusic":
				settingScreen.toggleMusic();
			break;	
			case "retryGame":
					_UIManager.recordUI.endRecording();
					failedScreen.gameObject.SetActive(false);
					gameHandler.activeMission.retryGame();
					break;
				
			case "pauseButton":
					gameHandler.togglePause();
					break;
					
			
			case "purchasePremiumHangar": 
					hangarUI.purchasePremium();
					break;
			case "toggleLandingGear":
					Aircraft.activeAircraft.toggleWheel();
					break;
			case "lookBack":
					Aircraft.activeAircraft.toggleLookBack();
					break;
			// Switches between normal and double speed; any other scale, such as 0, becomes 1.
			case "timeBoost": 
					if(Time.timeScale == 1) Time.timeScale = 2;
					else Time.timeScale = 1;
					controls.updateSpeedButton();
					break;
			case "coinPurchase0":
				purchasePremium("flyinggold1");
				break;
			case "coinPurchase1":
				purchasePremium("flyinggold2");
				break;
			case "coinPurchase2":
				purchasePremium("flyinggold3");
				break;
			case "coinPurchase3":
				purchasePremium("flyinggold4");
				break;
			case "purchasePlanePack0":
				purchasePremium("flyingplane1");
				break;
			case "purchasePlanePack1":
				purchasePremium("flyingplane2");
				break;
			case "purchasePlanePack2":
				purchasePremium("flyingplane3");
				break;
			case "purchasePlanePack3":
				purchasePremium("flyingplane4");
				break;
			case "purchaseOffer0":
				purchasePremium("flyingoffer1");
				break;
			case "purchaseOffer1":
				purchasePremium("flyingoffer2");
				break;
			case "purchaseOffer2":
				purchasePremium("flyingoffer3");
				break;
			// This offer plays a video advert for a coin reward instead of making a store
			// purchase.
			case "purchaseOffer3":
				_UIManager.currentReward = UIManager.VideoAdsReward.Coins_1500;
				_UIManager.showVideoAdvert(0);
				break;
			case "restorePurchases":
					AVOpenIAB.refreshInventory();
					break;
			case "watchReplay":
					AVEveryPlay.show();
					break;
			case "recordHandler":
					if(AVEveryPlay.canRecord){
						if(_UIManager.recordUI.recordMode){
							_UIManager.recordUI.endRecording();
						}else{
							_UIManager.recordUI.startRecording();
						}
					}
					break;
			case "contact":
				string deviceInfo = "Version: " + JRPluginsHandler.getVersionCode();

				Application.OpenURL("http://www.studio.example/contact.php");
					break;
			case "policy":
					Application.OpenURL("http://www.studio.example/privacy.php");
					break;
			}
	}
	
	/// <summary>
	/// Does nothing in low quality mode. Otherwise it clones the explode prefab at the trigger's
	/// position and rotation, lets it set itself up from the trigger, and parents it to parent.
	/// </summary>
	public void createExplodeObject(ExplodeObjectTrigger obj, Transform parent){
		if(GameData.lowQuality)return;
		ExplodeObject ex = (ExplodeObject) Instantiate(explodeObject, obj.transform.position, obj.transform.rotation);
		ex.setup(obj);
		ex.transform.SetParent(parent);
	}
	
	
	void Update () {
	}
}
