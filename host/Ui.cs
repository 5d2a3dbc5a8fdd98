// The UI prefab: every screen UIManager names, with its texts and buttons.
using System.Collections.Generic;
using UnityEngine;

namespace Host {
	/// <summary>
	/// Builds the whole UI hierarchy in code. build creates the UIManager and its camera and top
	/// bar, then calls one helper per screen. Each helper makes a hidden root object, fills it with
	/// sprites, labels and buttons, and gives the parts the screen needs to its component, either
	/// by assignment or through Build.set with a name. Buttons come as signals that carry an ID, or
	/// as messages that name a target object and method; answers makes a component its own button.
	/// Positions are local units centred on the screen, and build's call order matters where one
	/// part reads another.
	/// </summary>
	public static class Ui {
		// The UI camera sees 12.8 x 7.2 units: one unit is 100 pixels.
		const float halfWidth = 6.4f;
		// The UI layer: the UI camera sees it, and its touches are rays against it.
		const int uiLayer = 5;
		/// <summary>
		/// Titles for the mission menu's pages, in order; their count also sets how many pages,
		/// page dots and page titles missionMenu builds.
		/// </summary>
		static readonly string[] pageTitles = { "Flight School", "Island Jobs", "Star Challenge", "Coming Soon" };
		/// <summary>
		/// Indexed in step with goldAmounts by the hangar's coin tab and by the shop, so entry i of
		/// both names the same gold pack.
		/// </summary>
		static readonly string[] goldTitles = { "Pile of Gold", "Bag of Gold", "Chest of Gold", "Vault of Gold" };
		static readonly string[] goldAmounts = { "100,000 coins", "300,000 coins", "2,500,000 coins", "10,000,000 coins" };

		/// <summary>
		/// A null content, or one without missions, still gets a full UI: missions falls back to an
		/// empty array and freeMissionUI builds its own defaults.
		/// </summary>
		public static UIManager build(Content content) {
			UIManager ui = Build.prefab<UIManager>("UI");
			Transform root = ui.transform;
			// This fallback lets hangar and missionMenu read missions.Length with no null checks.
			MissionObject[] missions = content != null && content.missions != null ? content.missions : new MissionObject[0];
			ui.UICam = uiCamera(root);
			// The top bar hangs directly under the UI root rather than under a screen, so it is
			// not hidden with the screens.
			ui.topBar = topBar(ui);
			ui.mainMenu = mainMenu(root);
			ui.gameControl = gameControl(root);
			ui.hangarUI = hangar(root, missions);
			ui.premission = premission(root);
			ui.missionCompleted = missionCompleted(root);
			ui.missionMenu = missionMenu(root, missions);
			ui.freeMissionUI = freeMissionUI(root, content);
			ui.IAPScreen = shop(root);
			ui.settingScreen = settings(root);
			ui.specialOffer = specialOffer(root);
			// offerTicker reads ui.topBar and ui.specialOffer, so it must run after both of them
			// have been assigned.
			ui.offerTick = offerTicker(ui);
			ui.pauseMenu = pauseMenu(root);
			ui.failedScreen = failedScreen(root);
			ui.recordUI = recorder(root);
			// The clouds sprite sits on the main menu at (0, 1.8); it is created here, after
			// mainMenu, and is the only entry in destroyAble.
			ui.destroyAble = new GameObject[] { sprite("menuClouds", ui.mainMenu.transform, 0f, 1.8f).gameObject };
			return Build.blanks(ui);
		}

		static GameObject at(GameObject go, float x, float y) {
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		/// <summary>
		/// Unlike screen, this adds no component, so callers use it for plain sub-panels and pick
		/// whether they start shown.
		/// </summary>
		static GameObject panel(string name, Transform parent, bool active) {
			GameObject go = Build.obj(name, parent);
			go.SetActive(active);
			return go;
		}

		// A screen: its component on a new object, hidden until the game shows it.
		static T screen<T>(string name, Transform root) where T : Component {
			T c = Build.node<T>(name, root);
			c.gameObject.SetActive(false);
			return c;
		}

		/// <summary>
		/// The label is placed at (x, y) relative to its parent, so labels on buttons use (0, 0) to
		/// sit on the button's centre.
		/// </summary>
		static tk2dTextMesh label(string name, Transform parent, string value, float x, float y) {
			tk2dTextMesh t = Build.text(name, parent, value);
			at(t.gameObject, x, y);
			return t;
		}

		static tk2dSprite sprite(string name, Transform parent, float x, float y) {
			tk2dSprite s = Build.node<tk2dSprite>(name, parent);
			at(s.gameObject, x, y);
			return s;
		}

		/// <summary>
		/// A null text gives a bare button; callers that want several texts on one button, such as
		/// the shop items, then add their own labels.
		/// </summary>
		static GameObject caption(GameObject button, string text) {
			Build.add<tk2dSprite>(button);
			if(text != null) label("label", button.transform, text, 0f, 0f);
			return button;
		}

		// A button that sends its ID to Main.
		static GameObject signal(string id, Transform parent, string text, float x, float y) {
			return caption(at(Build.button(id, parent), x, y), text);
		}

		// A button that sends a message to a target.
		static GameObject message(string name, Transform parent, Component target, string method, string text, float x, float y) {
			return caption(at(Build.button(name, parent, target.gameObject, method), x, y), text);
		}

		// A tk2dButton on a component's own object that sends the message to it.
		static void answers(Component c, string method) {
			// The button targets its own object, so tapping the component's sprite sends the
			// method name to the component itself.
			tk2dButton b = Build.add<tk2dButton>(c.gameObject);
			b.targetObject = c.gameObject;
			b.messageName = method;
			Build.add<tk2dSprite>(c.gameObject);
		}

		/// <summary>
		/// An orthographic size of 3.6 is half the 7.2-unit height, so the view spans y from -3.6
		/// to 3.6.
		/// </summary>
		static tk2dCamera uiCamera(Transform root) {
			tk2dCamera cam = Build.node<tk2dCamera>("UICamera", root);
			Camera c = cam.GetComponent<Camera>();
			c.orthographic = true;
			c.orthographicSize = 3.6f;
			// Placed at z = -10 with clip planes 0 and 20, the camera sees local depths from -10
			// to 10, so UI parts at z = 0 are well inside.
			c.nearClipPlane = 0f;
			c.farClipPlane = 20f;
			c.depth = 1f;
			// Clearing only depth, with depth 1, draws the UI over whatever a lower-depth camera
			// has already drawn, without wiping it.
			c.clearFlags = CameraClearFlags.Depth;
			// The mask 1 << 5 is 32, which selects layer 5 alone.
			c.cullingMask = 1 << uiLayer;
			cam.transform.localPosition = new Vector3(0f, 0f, -10f);
			return cam;
		}

		static GameObject topBar(UIManager ui) {
			// At y = 3.3 the bar sits 0.3 below the top edge at 3.6; the coin and star counts sit
			// to the right at x 2.6 to 5.2.
			GameObject bar = at(Build.obj("topBar", ui.transform), 0f, 3.3f);
			sprite("coinIcon", bar.transform, 2.6f, 0f);
			Build.set(ui, "coinText", label("coinText", bar.transform, "0", 3.4f, 0f));
			sprite("starIcon", bar.transform, 4.6f, 0f);
			Build.set(ui, "starText", label("starText", bar.transform, "0", 5.2f, 0f));
			return bar;
		}

		static MainMenuHandler mainMenu(Transform root) {
			MainMenuHandler menu = screen<MainMenuHandler>("mainMenu", root);
			Transform t = menu.transform;
			// tapObject is a plain object holding the hint label, so the menu can show or hide the
			// hint as one unit.
			GameObject tap = at(Build.obj("tapObject", t), 0f, -0.5f);
			label("tapText", tap.transform, "Tap Play to take off", 0f, 0f);
			Build.set(menu, "tapObject", tap);
			signal("missionButton", t, "Play", 0f, 0.5f);
			signal("initSettings", t, "Settings", -4.5f, -2.6f);
			signal("initCoinIAP", t, "Shop", -1.5f, -2.6f);
			signal("initPlaneIAP", t, "Planes", 1.5f, -2.6f);
			signal("initSpecialOffer", t, "Offers", 4.5f, -2.6f);
			signal("restorePurchases", t, "Restore Purchases", -5f, 2.2f);
			signal("contact", t, "Contact", 5f, -1.6f);
			signal("policy", t, "Privacy", 5f, -1.1f);
			return Build.blanks(menu);
		}

		static GameControl gameControl(Transform root) {
			GameControl gc = screen<GameControl>("gameControl", root);
			Transform t = gc.transform;

			// The throttle carries a tk2dUIScrollbar, and its slider and fill sprites start at the
			// throttle's centre.
			SpeedControl speed = Build.node<SpeedControl>("throttle", t);
			Build.add<tk2dUIScrollbar>(speed.gameObject);
			at(speed.gameObject, -5.6f, -1f);
			speed.slider = sprite("slider", speed.transform, 0f, 0f).gameObject;
			speed.speedFill = sprite("speedFill", speed.transform, 0f, 0f).transform;
			GameObject dial = at(Build.obj("speedDial", t), -4.2f, -2.6f);
			speed.speedArrow = sprite("speedArrow", dial.transform, 0f, 0f).transform;
			speed.altiText = label("altiText", dial.transform, "00000", 0f, -0.5f);
			gc.speedControl = Build.blanks(speed);
			// The three dial marks sit left, top and right of the dial's centre: 40 at (-0.5, 0),
			// 80 at (0, 0.5), 120 at (0.5, 0).
			Build.set(gc, "speed0", label("speed0", dial.transform, "40", -0.5f, 0f));
			Build.set(gc, "speed1", label("speed1", dial.transform, "80", 0f, 0.5f));
			Build.set(gc, "speed2", label("speed2", dial.transform, "120", 0.5f, 0f));

			// The fire button's own object also carries the circular progress bar, so the fill
			// sprite is drawn over the button.
			CircleProgressbar weapon = Build.add<CircleProgressbar>(signal("fire weapon 1", t, "Fire", 5.4f, -1.4f));
			weapon.fill = sprite("fill", weapon.transform, 0f, 0f);
			Gradient fillColor = new Gradient();
			// Two colour keys run from red at 0 to green at 1, and both alpha keys are 1, so the
			// fill is fully opaque along the whole range.
			fillColor.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.green, 1f) }, new GradientAlphaKey[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
			Build.set(weapon, "fillColor", fillColor);
			gc.weaponIndicator1 = weapon;
			gc.manualTarget = sprite("manualTarget", t, 0f, 0f);

			// Built with no caption, so actionText is its only label and holds the words the game
			// changes, starting with "Jump".
			GameObject action = signal("action", t, null, 5.4f, 0.2f);
			gc.actionButton = action.GetComponent<ButtonSignal>();
			gc.actionButtonText = label("actionText", action.transform, "Jump", 0f, 0f);

			GameObject radar = at(Build.obj("radar", t), -5.4f, 2.2f);
			sprite("radarDisc", radar.transform, 0f, 0f);
			// The sweep sprite gets a SpriteRotate whose speed is set to -90; the radar disc
			// underneath has none.
			Build.set(Build.add<SpriteRotate>(sprite("radarSweep", radar.transform, 0f, 0f).gameObject), "speed", -90f);
			// radarAnchor is an empty child of the radar at its centre (-5.4, 2.2).
			gc.radarAnchor = Build.obj("radarAnchor", radar.transform).transform;
			signal("toggleRadarZoom", radar.transform, "Zoom", 0.8f, -0.7f);

			gc.radioObject = at(Build.obj("radio", t), 0f, 2.5f);
			gc.radioText = label("radioText", gc.radioObject.transform, "", 0f, 0f);
			gc.racePosObject = at(Build.obj("racePosition", t), 4.6f, 2.5f);
			gc.racePosText = label("racePosText", gc.racePosObject.transform, "", 0f, 0f);

			GameObject gear = signal("toggleLandingGear", t, "Wheels", 5.4f, 1.6f);
			gc.landingButton = gear.GetComponent<tk2dSprite>();
			// This second button is a child of the wheels button, so its spot (-1, 0) is relative
			// and lands at (4.4, 1.6) on screen.
			signal("LandingGear", gear.transform, "Gear", -1f, 0f);
			GameObject boost = signal("timeBoost", t, "x2", 5.9f, 2.6f);
			Build.set(gc, "speedUpButton", boost.GetComponent<tk2dSprite>());
			// Its ID matches the pause menu's Resume button, so both buttons send the same signal.
			Build.set(gc, "pauseButton", signal("pauseButton", t, "Pause", 5.9f, 3.2f));
			signal("booster", t, "Boost", 4.2f, -2.6f);
			signal("lookBack", t, "Look Back", 4.2f, -1.6f);
			signal("toggleTime", t, "Day / Night", 3f, 3.2f);

			gc.tempUI = Build.obj("tempUI", t).transform;
			gc.coinSprite = sprite("coinSprite", t, -1f, 1.8f);
			gc.coinText = label("coinText", t, "", -0.4f, 1.8f);
			gc.addedCoinText = label("addedCoinText", t, "", 0.6f, 1.8f);
			gc.freeMissionComplete = at(Build.obj("freeMissionComplete", t), 0f, 1f);
			label("freeMissionCompleteText", gc.freeMissionComplete.transform, "Job Complete!", 0f, 0.3f);
			gc.freeMissionCompleteRewardTxt = label("freeMissionCompleteRewardTxt", gc.freeMissionComplete.transform, "", 0f, -0.3f);
			gc.stallingWarning = at(Build.obj("stallingWarning", t), 0f, 0.6f);
			label("stallingText", gc.stallingWarning.transform, "STALLING! SPEED UP!", 0f, 0f);
			gc.outboundWarning = at(Build.obj("outboundWarning", t), 0f, 0.2f);
			label("outboundText", gc.outboundWarning.transform, "TURN BACK!", 0f, 0f);

			GameObject armor = at(Build.obj("armor", t), -1.1f, 3.2f);
			// Eleven icons step 0.215 apart from the armor object's origin at x = -1.1, so they
			// run from -1.1 to 1.05 on screen.
			tk2dSprite[] icons = new tk2dSprite[11];
			for(int i = 0; i < icons.Length; i++) icons[i] = sprite("armorIcon" + i, armor.transform, 0.215f * i, 0f);
			Build.set(gc, "armorIcon", icons);
			Build.set(gc, "armor", armor);
			return Build.blanks(gc);
		}

		static HangarUI hangar(Transform root, MissionObject[] missions) {
			HangarUI h = screen<HangarUI>("hangarUI", root);
			Transform t = h.transform;
			GameObject main = Build.obj("hangarObject", t);
			Transform m = main.transform;
			signal("initMainMenu", m, "Back", -5.8f, 3.2f);
			// The Fly, Buy, premium Buy, unlock and lottery parts all share the spot (5, -1.2), so
			// they overlap on screen.
			h.startButton = signal("selectPlane", m, "Fly", 5f, -1.2f);
			h.purchaseNormalButton = message("purchaseNormal", m, h, "purchaseNormal", "Buy", 5f, -1.2f);
			// Each price label is a child of its buy button, 0.4 below its centre.
			h.priceNormalText = label("priceNormalText", h.purchaseNormalButton.transform, "", 0f, -0.4f);
			h.purchasePremiumButton = signal("purchasePremiumHangar", m, "Buy", 5f, -1.2f);
			h.pricePremiumText = label("pricePremiumText", h.purchasePremiumButton.transform, "", 0f, -0.4f);
			h.unlockPageButton = at(Build.obj("unlockPage", m), 5f, -1.2f);
			label("unlockPageLabel", h.unlockPageButton.transform, "Unlocks with the missions page", 0f, 0.2f);
			h.unlockPageText = label("unlockPageText", h.unlockPageButton.transform, "", 0f, -0.2f);
			h.lotteryButton = at(Build.obj("lottery", m), 5f, -1.2f);
			label("lotteryText", h.lotteryButton.transform, "Win it in the lottery", 0f, 0f);
			h.speedBar = barWithLabel("speed", m, "Speed", 1.6f);
			h.handleBar = barWithLabel("handling", m, "Handling", 1.2f);
			label("seatLabel", m, "Seats", -5.6f, 0.8f);
			h.seatTxt = label("seatTxt", m, "", -4.4f, 0.8f);
			Build.set(h, "wifiText", label("wifiText", m, "Stunt mode: fly with friends on the same Wi-Fi", 0f, 2.6f).gameObject);

			// At x = -halfWidth the anchor sits on the screen's left edge, 2.6 below centre.
			h.anchor = at(Build.obj("anchor", m), -halfWidth, -2.6f).transform;
			h.aircraftButtonHolder = Build.obj("aircraftButtonHolder", h.anchor).transform;
			h.temp = Build.obj("temp", h.aircraftButtonHolder).transform;
			// The selection marker starts 1.25 to the right of the holder's origin.
			h.selected = sprite("selected", h.aircraftButtonHolder, 1.25f, 0f).transform;
			h.aircraftButton = aircraftButton();

			GameObject coinTab = panel("coinTab", t, false);
			label("coinTabText", coinTab.transform, "Not enough coins. Get more gold!", 0f, 2.4f);
			// The four coin buttons sit at x -4.5, -1.5, 1.5 and 4.5, with button IDs counting
			// from 0 and price names from 1: for i = 0, coinPurchase0 gets goldPrice1.
			for(int i = 0; i < 4; i++) {
				GameObject buy = signal("coinPurchase" + i, coinTab.transform, goldTitles[i], -4.5f + 3f * i, 0f);
				Build.set(h, "goldPrice" + (i + 1), label("goldPrice" + (i + 1), buy.transform, "Buy Now!", 0f, -0.5f));
			}
			message("closeCoinTab", coinTab.transform, h, "closeCoinTab", "Close", 5.8f, 2.6f);
			GameObject infoTab = panel("infoTab", t, false);
			label("infoText", infoTab.transform, "Complete missions to earn coins for new planes.", 0f, 0.5f);
			message("closeInfo", infoTab.transform, h, "closeInfo", "OK", 0f, -1f);
			Build.set(h, "hangarObject", main);
			Build.set(h, "coinTab", coinTab);
			Build.set(h, "infoTab", infoTab);
			// The offer tab is a screen under the hangar itself rather than under the UI root, so
			// it only shows when the hangar is active.
			Build.set(h, "specialOfferTab", offerTab(h, missions));
			return Build.blanks(h);
		}

		/// <summary>
		/// The label sits at x = -5.6 and the bar sprite one unit to its right, both at height y;
		/// speed uses 1.6 and handling 1.2.
		/// </summary>
		static Transform barWithLabel(string name, Transform parent, string text, float y) {
			label(name + "Label", parent, text, -5.6f, y);
			return sprite(name + "Bar", parent, -4.6f, y).transform;
		}

		static AircraftSelectButton aircraftButton() {
			AircraftSelectButton b = Build.prefab<AircraftSelectButton>("aircraftButton");
			answers(b, "selected");
			Build.set(b, "bg", sprite("bg", b.transform, 0f, 0f));
			// The recommended tag sits 0.6 above the button's centre and the owned tag 0.6 below
			// it.
			tk2dSprite recommended = sprite("recommended", b.transform, 0f, 0.6f);
			label("recommendedText", recommended.transform, "Recommended", 0f, 0f);
			Build.set(b, "recommendedTag", recommended);
			tk2dSprite owned = sprite("owned", b.transform, 0f, -0.6f);
			label("ownedText", owned.transform, "Owned", 0f, 0f);
			Build.set(b, "ownedTag", owned);
			return b;
		}

		// The hangar's offer page for some missions: one store offer button per mission.
		static SpecialOfferTab offerTab(HangarUI h, MissionObject[] missions) {
			SpecialOfferTab tab = screen<SpecialOfferTab>("specialOfferTab", h.transform);
			label("offerTabTitle", tab.transform, "Special deal for this mission!", 0f, 2.4f);
			Build.set(tab, "holder", Build.obj("holder", tab.transform).transform);
			tk2dTextMesh debug = label("debugText", tab.transform, "", 0f, -3f);
			// A clear colour keeps the debug text on the tab but invisible.
			debug.color = Color.clear;
			Build.set(tab, "debugText", debug);
			// No thanks sends showHanggarUI to the hangar component, not to the tab.
			message("closeOffer", tab.transform, h, "showHanggarUI", "No thanks", 5.8f, 2.6f);
			int n = missions.Length;
			// With five missions of IDs 1 to 5 this gives {4, 5}; with fewer than two missions it
			// falls back to the fixed pair {8, 9}.
			int[] levels = n >= 2 ? new int[] { missions[n - 2].missionID, missions[n - 1].missionID } : new int[] { 8, 9 };
			// The buttons, offer IDs and level IDs are three parallel two-entry arrays, so entry 0
			// of each belongs to the first offer and entry 1 to the second.
			Build.set(tab, "customOfferButtons", new tk2dButton[] { offerButton("customOffer1", "Super plane + 100,000 coins"), offerButton("customOffer2", "Super plane") });
			Build.set(tab, "customOfferID", new string[] { "flyingoffer2", "flyingoffer3" });
			Build.set(tab, "customOfferLevelID", levels);
			return Build.blanks(tab);
		}

		static tk2dButton offerButton(string name, string text) {
			GameObject go = Build.prefab(name);
			tk2dButton b = Build.add<tk2dButton>(go);
			Build.add<tk2dSprite>(go);
			label("label", go.transform, text, 0f, 0.4f);
			label("price", go.transform, "Buy Now", 0f, -0.4f);
			return b;
		}

		static PremissionScript premission(Transform root) {
			PremissionScript p = screen<PremissionScript>("premission", root);
			Transform t = p.transform;
			p.missionText = label("missionText", t, "", 0f, 2f);
			GameObject play = signal("playMission", t, "Hold your phone tilted, then tap to fly", 0f, -1.5f);
			p.buttonSprite = play.GetComponent<tk2dSprite>();
			// The play button pulses in scale, with value set to 0.1 and speed to 0.4.
			ScalePulsate pulse = Build.add<ScalePulsate>(play);
			Build.set(pulse, "value", 0.1f);
			Build.set(pulse, "speed", 0.4f);
			// A tip that shows for a while and fades when the help button is tapped; it stays active, hidden,
			// as a button's message reaches no inactive object.
			TextFade tip = Build.add<TextFade>(label("tipText", t, "Tilt the phone to steer, slide the throttle up to take off", 0f, 0f).gameObject);
			tip.text = tip.GetComponent<tk2dTextMesh>();
			tip.text.color = Color.clear;
			Build.set(tip, "deactivateOnEnd", false);
			message("help", t, tip, "init", "?", 5.8f, 3.2f);
			// The connect screen is a hidden screen nested in the premission screen, so it shows
			// only when both it and its parent are active.
			ConnectScreen connect = screen<ConnectScreen>("connectScreen", t);
			label("connectTitle", connect.transform, "Fly with friends on the same Wi-Fi", 0f, 1f);
			// The name field's empty display label sits at the field's centre and starts blank.
			tk2dUITextInput input = Build.node<tk2dUITextInput>("nameInput", connect.transform);
			input.emptyDisplayLabel = label("nameLabel", input.transform, "", 0f, 0f);
			Build.set(connect, "textInput", input);
			message("hostGame", connect.transform, connect, "hostGame", "Host", -3f, -1f);
			message("joinGame", connect.transform, connect, "joinGame", "Join", 0f, -1f);
			message("playAlone", connect.transform, connect, "playAlone", "Fly Alone", 3f, -1f);
			// The premission component keeps the connect screen's GameObject, not its
			// ConnectScreen component.
			p.connectScreen = Build.blanks(connect).gameObject;
			return Build.blanks(p);
		}

		static MissionCompleted missionCompleted(Transform root) {
			MissionCompleted mc = screen<MissionCompleted>("missionCompleted", root);
			Transform t = mc.transform;
			label("completedTitle", t, "Mission Complete!", 0f, 2.4f);
			// The stars, the reward text and the three end buttons all hang under display, so they
			// can be shown or hidden together.
			mc.display = Build.obj("display", t);
			Transform d = mc.display.transform;
			// The middle star sits 0.2 higher than the outer ones, at x -1, 0 and 1.
			mc.star1 = sprite("star1", d, -1f, 1.2f).gameObject;
			mc.star2 = sprite("star2", d, 0f, 1.4f).gameObject;
			mc.star3 = sprite("star3", d, 1f, 1.2f).gameObject;
			mc.rewardText = label("rewardText", d, "+0", 0f, 0.4f);
			message("confirmNextLevel", d, mc, "confirmNextLevel", "Continue", 3f, -2f);
			signal("confirmComplete", d, "Missions", 0f, -2f);
			signal("initGame", d, "Play Again", -3f, -2f);
			// The rate flow is three hidden panels inside one hidden rateObject; a panel shows
			// only when it and rateObject are both active.
			GameObject rate = panel("rateObject", t, false);
			GameObject enjoy = panel("enjoyConfirm", rate.transform, false);
			label("enjoyText", enjoy.transform, "Are you enjoying the game?", 0f, 0.5f);
			message("enjoyGame", enjoy.transform, mc, "enjoyGame", "Yes!", -1.5f, -1f);
			// Not really, Later and Continue all send cancelRate, so leaving the flow from any of
			// its panels goes through one method.
			message("notEnjoying", enjoy.transform, mc, "cancelRate", "Not really", 1.5f, -1f);
			GameObject confirm = panel("rateConfirm", rate.transform, false);
			label("rateText", confirm.transform, "Would you rate us?", 0f, 0.5f);
			message("confirmRate", confirm.transform, mc, "confirmRate", "Rate", -1.5f, -1f);
			message("cancelRate", confirm.transform, mc, "cancelRate", "Later", 1.5f, -1f);
			GameObject end = panel("rateEnd", rate.transform, false);
			label("rateEndText", end.transform, "Thank you!", 0f, 0.5f);
			message("rateDone", end.transform, mc, "cancelRate", "Continue", 0f, -1f);
			Build.set(mc, "rateObject", rate);
			Build.set(mc, "enjoyConfirm", enjoy);
			Build.set(mc, "rateConfirm", confirm);
			Build.set(mc, "rateEnd", end);
			return Build.blanks(mc);
		}

		static MissionsMenu missionMenu(Transform root, MissionObject[] missions) {
			MissionsMenu menu = screen<MissionsMenu>("missionMenu", root);
			Transform t = menu.transform;
			GameObject select = Build.obj("missionSelect", t);
			Transform s = select.transform;
			signal("initMainMenu", s, "Back", -5.8f, 3.2f);
			Build.set(menu, "anchor", at(Build.obj("anchor", s), -halfWidth, 0f).transform);
			Transform pageTransform = Build.obj("pages", s).transform;
			Transform[] pages = new Transform[pageTitles.Length];
			// Pages sit one screen width apart, 12.8 units: page 0 at x = 0, page 1 at 12.8, page
			// 2 at 25.6 and page 3 at 38.4.
			for(int i = 0; i < pages.Length; i++) pages[i] = at(Build.obj("page" + i, pageTransform), 2f * halfWidth * i, 0f).transform;

			// The first page holds the missions up to the first special one, the second the rest; the
			// star page holds a star-gated replay of the last mission.
			List<MissionSelectButton> tiles = new List<MissionSelectButton>();
			// With no special mission the pages split in half, rounding up: five missions give
			// split = 3, so page 0 gets three tiles and page 1 gets two.
			int split = (missions.Length + 1) / 2;
			// The last mission is never checked, so only a special mission before the last can
			// move the split; if missions[1] is special, split is 2.
			for(int i = 0; i < missions.Length - 1; i++) {
				if(missions[i].isSpecial) {
					// The special mission itself stays on the first page, as the last tile there.
					split = i + 1;
					break;
				}
			}
			for(int i = 0; i < missions.Length; i++) {
				bool first = i < split;
				// The slot restarts at 0 on the second page: with split = 3, mission index 4 gets
				// slot 1 on page 1.
				tiles.Add(tile("mission" + missions[i].missionID, pages[first ? 0 : 1], first ? i : i - split, menu, missions[i], 0));
			}
			// The star tile goes on the second-to-last page, with starNeeded = (4 - 2) * 5 = 10
			// for four pages; with no missions there is none, and split is then (0 + 1) / 2 = 0.
			if(missions.Length > 0) tiles.Add(tile("starMission", pages[pages.Length - 2], 0, menu, missions[missions.Length - 1], (pages.Length - 2) * 5));
			label("comingSoonText", pages[pages.Length - 1], "More missions are on the way!", 0f, 0f);

			Transform anchorPointer = at(Build.obj("anchorPointer", s), -0.375f, -3.2f).transform;
			// The dots sit 0.25 apart and centred: four pages give x -0.375, -0.125, 0.125 and
			// 0.375, and anchorPointer and pointer start on the first dot.
			for(int i = 0; i < pages.Length; i++) sprite("dot" + i, s, -0.375f + 0.25f * i, -3.2f);
			Build.set(menu, "anchorPointer", anchorPointer);
			Build.set(menu, "pointer", sprite("pointer", s, -0.375f, -3.2f).transform);
			Build.set(menu, "pageTransform", pageTransform);
			GameObject pageLock = panel("pageLock", s, false);
			// Laid over the page's tiles, it takes their touches while the page is locked.
			pageLock.layer = uiLayer;
			BoxCollider cover = Build.add<BoxCollider>(pageLock);
			cover.isTrigger = true;
			// The centre at z = -1 puts the cover nearer the camera than the tiles at z = 0, so a
			// touch ray meets the cover first.
			cover.center = new Vector3(0f, -0.2f, -1f);
			// It spans x from -5.2 to 5.2 and y from -2.4 to 2.0, covering the tile columns at x
			// -4.2 to 4.2 and the rows at y 1.4, -0.2 and -1.8.
			cover.size = new Vector3(10.4f, 4.4f, 1f);
			Build.set(menu, "pageLock", pageLock);
			Build.set(menu, "lockText", label("lockText", pageLock.transform, "", 0f, 0.3f));
			Build.set(menu, "specialText", label("specialText", pageLock.transform, "", 0f, -0.3f));
			Build.set(menu, "titleText", label("pageTitle", s, pageTitles[0], 0f, 2.6f));
			Build.set(menu, "prevButton", message("prevPage", s, menu, "prevPage", "<", -5.8f, 0f));
			Build.set(menu, "nextButton", message("nextPage", s, menu, "nextPage", ">", 5.8f, 0f));
			Build.set(menu, "tutorial2Guide", label("tutorial2Guide", s, "Pick your next mission", 0f, -2.6f).gameObject);
			Build.set(menu, "missionSelect", select);

			GameObject confirm = panel("confirmScreen", t, false);
			Transform c = confirm.transform;
			Build.set(menu, "missionTitle", label("missionTitle", c, "", 0f, 2.4f));
			Build.set(menu, "missionDesc", label("missionDesc", c, "", 0f, 1.6f));
			Build.set(menu, "previewSprite", sprite("previewSprite", c, -3f, 0f));
			string[] goals = { "Complete the mission", "Complete it without a retry", "Collect the gem" };
			for(int i = 1; i <= 3; i++) {
				// The three goal rows sit at y 0.4, -0.2 and -0.8, and each row holds the goal
				// text, a reward label on its right and a tick sprite on its left.
				float y = 1f - 0.6f * i;
				label("goal" + i, c, goals[i - 1], 0.5f, y);
				Build.set(menu, "missionRewardStar" + i, label("missionRewardStar" + i, c, "", 3.5f, y));
				Build.set(menu, "tickStar" + i, sprite("tickStar" + i, c, -0.5f, y).gameObject);
			}
			signal("initHangar", c, "Choose Plane", 3f, -2.4f);
			message("closeConfirm", c, menu, "closeConfirm", "Back", -3f, -2.4f);
			Build.set(menu, "confirmScreen", confirm);

			GameObject advert = panel("offerAdvert", t, false);
			label("advertText", advert.transform, "Special offer for a limited time!", 0f, 1f);
			signal("initSpecialOffer", advert.transform, "See Offers", 0f, -1f);
			message("closeAdvert", advert.transform, menu, "closeAdvert", "Close", 5.8f, 2.6f);
			Build.set(menu, "offerAdvert", advert);

			Build.set(menu, "buttons", tiles.ToArray());
			Build.set(menu, "pages", pages);
			// A clone gives the menu its own array, so changes to menu.pageTitle leave the shared
			// pageTitles untouched.
			menu.pageTitle = (string[])pageTitles.Clone();
			return Build.blanks(menu);
		}

		static MissionSelectButton tile(string name, Transform page, int slot, MissionsMenu menu, MissionObject mission, int starNeeded) {
			MissionSelectButton b = Build.node<MissionSelectButton>(name, page);
			// Slots fill a grid four wide, left to right then downward: slot 5 is column 1 and row
			// 1, at (-1.4, -0.2).
			at(b.gameObject, -4.2f + 2.8f * (slot % 4), 1.4f - 1.6f * (slot / 4));
			answers(b, "missionSelected");
			b.menu = menu;
			b.mission = mission;
			Transform t = b.transform;
			Build.set(b, "starNeeded", starNeeded);
			Build.set(b, "levelPreview", sprite("levelPreview", t, 0f, 0.2f));
			Build.set(b, "titleText", label("missionName", t, mission.missionName, 0f, -0.4f));
			Build.set(b, "rewardText", label("rewardText", t, "", 0f, -0.7f));
			// A star-gated tile gets one lock badge, passed on as star1 with a text for the stars
			// needed, and no star2 or star3; any other tile gets three stars at x -0.3, 0 and 0.3.
			if(starNeeded > 0) {
				tk2dSprite badge = sprite("lock", t, 0f, 0.2f);
				Build.set(b, "star1", badge.gameObject);
				Build.set(b, "starNeededText", label("starNeededText", badge.transform, "", 0f, 0f));
			} else {
				for(int i = 1; i <= 3; i++) Build.set(b, "star" + i, sprite("star" + i, t, -0.6f + 0.3f * i, 0.6f).gameObject);
			}
			return Build.blanks(b);
		}

		static FreeMissionUI freeMissionUI(Transform root, Content content) {
			FreeMissionUI ui = screen<FreeMissionUI>("freeMissionUI", root);
			Transform t = ui.transform;
			label("jobsTitle", t, "Choose a job", 0f, 2.6f);
			ui.holder = Build.obj("holder", t).transform;
			message("backToWorld", t, ui, "backToWorld", "Fly Free", 5.4f, -2.8f);
			ui.missionButton = freeMissionButton();
			// Each fallback is chosen on its own, so content with a job mission but no checkpoint
			// still uses the built checkpoint.
			ui.baseLandingMission = content != null && content.jobMission != null ? content.jobMission : freeJob();
			ui.normalCheckpoint = content != null && content.jobCheckpoint != null ? content.jobCheckpoint : freeJobCheckpoint();
			// The three word lists are passed in as plain strings and are not tied to any button
			// here.
			Build.set(ui, "transportEmergencyPassengers", new string[] { "an injured hiker", "a doctor", "stranded tourists" });
			Build.set(ui, "transportEmergencyItems", new string[] { "medicine", "drinking water", "spare parts" });
			Build.set(ui, "rescueObjects", new string[] { "a lost sailor", "a broken boat", "a missing climber" });
			return Build.blanks(ui);
		}

		static FreeMissionButton freeMissionButton() {
			FreeMissionButton b = Build.prefab<FreeMissionButton>("freeMissionButton");
			answers(b, "selectMission");
			Transform t = b.transform;
			b.icon = sprite("icon", t, -3f, 0f);
			b.titleText = label("titleText", t, "", -1f, 0.2f);
			b.rewardText = label("rewardText", t, "", 3f, 0.2f);
			b.distanceText = label("distanceText", t, "", -1f, -0.2f);
			b.seatsText = label("seatsText", t, "", 1.5f, -0.2f);
			return b;
		}

		// Without the content's job: a landing mission with no checkpoints yet, copied for every offer.
		static LandingMission freeJob() {
			LandingMission job = Build.prefab<LandingMission>("freeJob");
			job.missionName = "Job";
			job.gameMode = MissionObject.MissionType.Landing;
			job.checkpoints = new List<GuideHandler>();
			// Both extra star rewards are set to zero.
			job.rewardStar2 = job.rewardStar3 = 0;
			return job;
		}

		// Without the content's: a delivery point, a tall trigger pillar on the ground.
		static NormalCheckpoint freeJobCheckpoint() {
			NormalCheckpoint point = Build.prefab<NormalCheckpoint>("freeJobCheckpoint");
			BoxCollider box = Build.add<BoxCollider>(point.gameObject);
			box.isTrigger = true;
			box.size = new Vector3(20f, 1f, 20f);
			Build.set(point, "isPillar", true);
			point.passText = "Delivered!";
			return point;
		}

		static IAPManager shop(Transform root) {
			IAPManager shop = screen<IAPManager>("IAPScreen", root);
			Transform t = shop.transform;
			signal("initMainMenu", t, "Back", -5.8f, 3.2f);
			// The Coins and Planes tabs use the same IDs as the main menu's Shop and Planes
			// buttons, so either route sends the same signals.
			Build.set(shop, "coinButton", signal("initCoinIAP", t, "Coins", -1.5f, 2.4f).GetComponent<tk2dSprite>());
			Build.set(shop, "planeButton", signal("initPlaneIAP", t, "Planes", 1.5f, 2.4f).GetComponent<tk2dSprite>());
			// The coin shop starts shown and the plane shop hidden, so the coins page is the first
			// one seen.
			GameObject coins = panel("coinShop", t, true);
			GameObject planes = panel("planeShop", t, false);
			for(int i = 0; i < 4; i++) {
				// Both shops put four captionless buttons at x -4.5, -1.5, 1.5 and 4.5, and
				// shopItem adds their texts.
				shopItem(shop, "gold", i, signal("coinPurchase" + i, coins.transform, null, -4.5f + 3f * i, 0f), goldTitles[i], goldAmounts[i]);
				shopItem(shop, "plane", i, signal("purchasePlanePack" + i, planes.transform, null, -4.5f + 3f * i, 0f), "Plane Pack " + (i + 1), "Two premium planes");
			}
			Build.set(shop, "coinShop", coins);
			Build.set(shop, "planeShop", planes);
			return Build.blanks(shop);
		}

		static void shopItem(IAPManager shop, string kind, int i, GameObject button, string title, string desc) {
			// Names count from 1 while i counts from 0: kind "gold" with i = 2 gives goldTitle3,
			// goldDesc3 and goldPrice3.
			string n = (i + 1).ToString();
			Build.set(shop, kind + "Title" + n, label(kind + "Title" + n, button.transform, title, 0f, 0.8f));
			Build.set(shop, kind + "Desc" + n, label(kind + "Desc" + n, button.transform, desc, 0f, 0.3f));
			Build.set(shop, kind + "Price" + n, label(kind + "Price" + n, button.transform, "Buy Now!", 0f, -0.5f));
		}

		// Kept active so its Awake and Start apply the saved settings at the start.
		static SettingsHandler settings(Transform root) {
			SettingsHandler s = Build.node<SettingsHandler>("settingScreen", root);
			Transform t = s.transform;
			signal("initMainMenu", t, "Back", -5.8f, 3.2f);
			// Each state text is a child of its toggle button, 2 units to its right; invert starts
			// at OFF and sound and music at ON.
			s.invertText = label("invertText", signal("toggleInvert", t, "Invert Controls", 0f, 1f).transform, "OFF", 2f, 0f);
			s.sfxText = label("sfxText", signal("toggleAudio", t, "Sound", 0f, 0f).transform, "ON", 2f, 0f);
			s.musicText = label("musicText", signal("toggleMusic", t, "Music", 0f, -1f).transform, "ON", 2f, 0f);
			return Build.blanks(s);
		}

		static SpecialOfferHandler specialOffer(Transform root) {
			SpecialOfferHandler offer = screen<SpecialOfferHandler>("specialOffer", root);
			Transform t = offer.transform;
			signal("initMainMenu", t, "Back", -5.8f, 3.2f);
			string[] titles = { "Starter Pack", "Super Pack", "Plane Deal" };
			string[] descs = { "100,000 coins", "A super plane and 100,000 coins", "A super plane" };
			GameObject[] buttons = new GameObject[3];
			for(int i = 0; i < 3; i++) {
				// The three offer buttons sit at x -4, 0 and 4, with IDs purchaseOffer0 to
				// purchaseOffer2 and field names numbered 1 to 3.
				buttons[i] = signal("purchaseOffer" + i, t, null, -4f + 4f * i, 0.4f);
				string n = (i + 1).ToString();
				Build.set(offer, "title" + n, label("title" + n, buttons[i].transform, titles[i], 0f, 0.8f));
				Build.set(offer, "desc" + n, label("desc" + n, buttons[i].transform, descs[i], 0f, 0.3f));
				Build.set(offer, "price" + n, label("price" + n, buttons[i].transform, "Buy Now!", 0f, -0.5f));
			}
			Build.set(offer, "purchaseButton", buttons);
			// The video button takes the next ID, purchaseOffer3, and is passed on apart from the
			// purchaseButton array.
			Build.set(offer, "videoButton", signal("purchaseOffer3", t, "Watch a video for 1500 coins", 0f, -2f));
			return Build.blanks(offer);
		}

		// The offer's countdown: on the top bar, and a second text on the offers screen.
		static OfferTicker offerTicker(UIManager ui) {
			OfferTicker tick = Build.node<OfferTicker>("offerTick", ui.topBar.transform);
			// The ticker sits 2 units left of the top bar's centre, at the same height of 3.3.
			at(tick.gameObject, -2f, 0f);
			Build.set(tick, "timerText", label("offerTimer", tick.transform, "", 0f, 0f));
			// The second timer text goes on the special offer screen rather than on the ticker, so
			// it shows only while that screen is active.
			Build.set(tick, "timerText2", label("offerTimeLeft", ui.specialOffer.transform, "", 0f, 2.6f));
			return tick;
		}

		static GameObject pauseMenu(Transform root) {
			// The pause menu is a plain hidden object with no component of its own, so build
			// stores the GameObject itself.
			GameObject pause = panel("pauseMenu", root, false);
			Transform t = pause.transform;
			label("pausedText", t, "Paused", 0f, 2f);
			signal("pauseButton", t, "Resume", 0f, 1f);
			// Restart and Quit reuse the IDs of the failed screen's buttons, so both screens send
			// the same signals.
			signal("restart", t, "Restart", 0f, 0f);
			signal("hangarButtonResume", t, "Change Plane", 0f, -1f);
			signal("quitMission", t, "Quit", 0f, -2f);
			return pause;
		}

		static FailedScreenHandler failedScreen(Transform root) {
			FailedScreenHandler f = screen<FailedScreenHandler>("failedScreen", root);
			Transform t = f.transform;
			label("failedTitle", t, "Mission Failed", 0f, 2.4f);
			f.reasonText = label("reasonText", t, "", 0f, 1.6f);
			// Of the four buttons, only Retry's sprite is kept by the failed screen component.
			f.retryButton = signal("retryGame", t, "Retry", -3f, 0f).GetComponent<tk2dSprite>();
			signal("restart", t, "Restart", 0f, 0f);
			signal("hangarButton", t, "Change Plane", 3f, 0f);
			signal("quitMission", t, "Quit", 0f, -1.5f);
			return Build.blanks(f);
		}

		// Only shown in a flight that can be recorded (init); Start hides the share panel and the blip.
		static recordHandler recorder(Transform root) {
			recordHandler r = screen<recordHandler>("recordUI", root);
			Transform t = r.transform;
			// The record button's signal ID is "recordHandler", the same as the component's type
			// name.
			Build.set(r, "recordButton", signal("recordHandler", t, "Rec", 2f, 3.2f));
			tk2dSprite blip = sprite("recordingBlip", t, 2.5f, 3.2f);
			// The blinker is pointed at the blip's own sprite, and the recorder keeps that same
			// sprite as blipSprite.
			Build.set(Build.add<SpriteBlink>(blip.gameObject), "sprite", blip);
			Build.set(r, "blipSprite", blip);
			GameObject share = Build.obj("sharePanel", t);
			label("shareText", share.transform, "Share your flight video?", 0f, 1f);
			message("uploadVideo", share.transform, r, "uploadVideo", "Upload", -2.5f, 0f);
			// Watch sends its ID as a signal, while Upload and Cancel send messages to the
			// recorder component.
			signal("watchReplay", share.transform, "Watch", 0f, 0f);
			message("cancelUploadVideo", share.transform, r, "cancelUploadVideo", "Cancel", 2.5f, 0f);
			Build.set(r, "recordUI", share);
			return Build.blanks(r);
		}
	}
}
