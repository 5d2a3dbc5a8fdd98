/*
 * Checks the menus around the flights: mission pages and their locks, mission tiles, hangar
 * purchases and drags, tilt calibration, the store, the timed and video offers, settings, the main
 * menu's links and analytics. Each test starts a game from saved key=value pairs with Fresh.game
 * and plays newline-separated player commands through Fresh.play (press, swipe, drag, tilt, key,
 * wait). It then reads screen text from Player.screen, the open screens from Fresh.screens, saved
 * values from PlayerPrefs and private fields by name through Fresh.field.
 * Player.start("preloader") starts the game again, after which the tests check what was kept.
 */
using System;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
	public class MenuTests {
		/// <summary>
		/// The mission menu's current page, read from its private page field by name: 0 is the
		/// first page and 1 the second, as the button and swipe checks below count them.
		/// </summary>
		static int page() {
			return Fresh.field<int>(Main.instance.missionMenu, "page");
		}

		/// <summary>
		/// Finds the tile by its scene object name and returns the text of the text-mesh field
		/// named by text on its MissionSelectButton. GameObject.Find returns null for a missing or
		/// inactive object, so a wrong name fails here with a NullReferenceException rather than an
		/// assertion.
		/// </summary>
		static string tile(string name, string text) {
			return Fresh.field<tk2dTextMesh>(GameObject.Find(name).GetComponent<MissionSelectButton>(), text).text;
		}

		[Fact]
		public void missionPagesTurnByButtonAndSwipeButNotUnderTheConfirmScreen() {
			Fresh.game("firstTry=1");
			// nextPage turns from page 0 to page 1, whose title is checked next.
			Fresh.play("press missionButton\npress nextPage");
			Assert.Equal(1, page());
			Assert.Contains("pageTitle: Island Jobs", Player.screen());
			// A right swipe turns back a page and a left swipe forward. Each is followed by a
			// one-second wait so the page has settled before page() reads it.
			Fresh.play("swipe right\nwait 1");
			Assert.Equal(0, page());
			Fresh.play("swipe left\nwait 1");
			Assert.Equal(1, page());
			// prevPage goes back to page 0, where mission1 opens the confirm screen with its title
			// and first-star reward.
			Fresh.play("press prevPage\npress mission1");
			Assert.Contains("missionTitle: First Flight", Player.screen());
			Assert.Contains("missionRewardStar1: +400", Player.screen());
			// While the confirm screen is up a left swipe must not turn the page, so page stays at
			// 0.
			Fresh.play("swipe left\nwait 1");
			Assert.Equal(0, page());
			// closeConfirm drops the confirm screen, and the escape key then leaves the missions
			// menu for the main menu.
			Fresh.play("press closeConfirm\nkey escape");
			Assert.Contains("mainMenu", Fresh.screens());
		}

		[Fact]
		public void tilesShowRewardsStarsFlightTimeAndStarGates() {
			// Star keys are the star number followed by the mission id, so star10 is mission 0's
			// first star and star21 mission 1's second. Mission 0 keeps its flight time in star10
			// as negative seconds, and special0=1 lifts the second page's lock.
			Fresh.game("firstTry=1", "star10=-135", "star11=1", "star21=1", "special0=1");
			Fresh.play("press missionButton");
			// The -135 is shown as minutes and seconds: 135 / 60 = 2 and 135 % 60 = 15, giving
			// 02:15.
			Assert.Equal("Total Flight Time: 02:15", tile("mission0", "rewardText"));
			// Mission 1 pays 400, 150 and 250 for its three stars. With star11 already earned, the
			// first pays a tenth, so the tile shows 40 + 150 + 250 = +440.
			Assert.Equal("+" + (40 + 150 + 250), tile("mission1", "rewardText"));
			// star21=1 lights the second star on mission 1's tile.
			Assert.True(Fresh.field<GameObject>(GameObject.Find("mission1").GetComponent<MissionSelectButton>(), "star2").activeSelf);
			// The star-gated tile shows how many stars it needs, the same 10 that the page lock
			// asks for below.
			Assert.Equal("10", tile("starMission", "starNeededText"));
			// mission0 opens the hangar at once, without the confirm screen the other tiles show.
			Fresh.play("press mission0");
			Assert.Contains("hangarUI", Fresh.screens());
		}

		[Fact]
		public void pagesLockBySpecialMissionsAndStarsAndALockedPagesTilesTakeNoTap() {
			Fresh.game("firstTry=1");
			// Without special0 the second page is locked and its tiles take no tap: Player.command
			// returns a message instead of pressing.
			Fresh.play("press missionButton\npress nextPage\nwait 1");
			GameObject pageLock = Fresh.field<GameObject>(Main.instance.missionMenu, "pageLock");
			Assert.True(pageLock.activeSelf);
			Assert.Contains("lockText: Complete Flight School", Player.screen());
			Assert.Equal("no button 'mission4' on the screen", Player.command("press mission4"));
			// The page after it is locked by stars, and with none earned it asks for 10. The page
			// after that has no lock, so the same pageLock object goes inactive.
			Fresh.play("press nextPage");
			Assert.True(pageLock.activeSelf);
			Assert.Contains("lockText: Earn 10 Star", Player.screen());
			Fresh.play("press nextPage");
			Assert.False(pageLock.activeSelf);

			// A new game with special0=1 opens that page, and mission4's tile now opens its
			// confirm screen.
			Fresh.game("firstTry=1", "special0=1");
			Fresh.play("press missionButton\npress nextPage\nwait 1");
			Assert.False(Fresh.field<GameObject>(Main.instance.missionMenu, "pageLock").activeSelf);
			Fresh.play("press mission4");
			Assert.Contains("missionTitle: Forest Fire", Player.screen());
		}

		[Fact]
		public void theHangarSellsAPlaneForCoinsAndStartsOnlyWithAnUnlockedOne() {
			// 5000 coins cover the third plane's 3000 but, as the next test shows, not the fourth
			// plane's price.
			Fresh.game("firstTry=1", "currency=5000");
			Fresh.play("press missionButton\npress mission0\npress aircraftButton(Clone)#3");
			Assert.Contains("priceNormalText: 3000", Player.screen());
			// An unowned plane has no selectPlane button, and calling selectPlane directly leaves
			// the hangar open.
			Assert.Null(Player.findButton("selectPlane"));
			Main.instance.hangarHandler.selectPlane();
			Assert.Contains("hangarUI", Fresh.screens());

			// Buying takes the price from the coins, 5000 - 3000 = 2000. It saves plane5 as owned
			// and updates the coin label, and only then does selectPlane appear and lead to the
			// premission screen.
			Fresh.play("press purchaseNormal");
			Assert.Equal(2000, GameData.currency);
			Assert.Equal(1, PlayerPrefs.GetInt("plane5"));
			Assert.Contains("coinText: 2000", Player.screen());
			Fresh.play("press selectPlane");
			Assert.Contains("premission", Fresh.screens());
		}

		[Fact]
		public void tooFewCoinsOpenTheCoinTab() {
			Fresh.game("firstTry=1", "currency=5000");
			// This purchase fails with 5000 coins: nothing is spent or saved, and the hangar
			// object is hidden while the coin tab opens.
			Fresh.play("press missionButton\npress mission0\npress aircraftButton(Clone)#4\npress purchaseNormal");
			Assert.Equal(5000, GameData.currency);
			Assert.Equal(0, PlayerPrefs.GetInt("plane7"));
			Assert.True(Fresh.field<GameObject>(Main.instance.hangarUI, "coinTab").activeSelf);
			Assert.False(Fresh.field<GameObject>(Main.instance.hangarUI, "hangarObject").activeSelf);
		}

		[Fact]
		public void hangarDragsTurnTheCameraAndScrollTheTiles() {
			Fresh.game("firstTry=1");
			Fresh.play("press missionButton\npress mission0");
			// The camera's yaw and the tile row's position before the drags, for comparison after
			// them.
			float turn = Main.instance.hangarHandler.cameraPos.eulerAngles.y;
			Vector3 tiles = Main.instance.hangarUI.aircraftButtonHolder.localPosition;
			// A drag starting at 640 500 turns the camera by more than 5 degrees but leaves the
			// tiles where they were. DeltaAngle keeps the check right across the 0/360 wrap.
			Fresh.play("drag 640 500 200 0");
			Assert.True(Mathf.Abs(Mathf.DeltaAngle(turn, Main.instance.hangarHandler.cameraPos.eulerAngles.y)) > 5f);
			Assert.Equal(tiles, Main.instance.hangarUI.aircraftButtonHolder.localPosition);
			// A drag starting low at 900 90 and moving -300 along x scrolls the tile row left
			// instead.
			Fresh.play("drag 900 90 -300 0");
			Assert.True(Main.instance.hangarUI.aircraftButtonHolder.localPosition.x < tiles.x);
		}

		[Fact]
		public void theCalibrationRangeGatesTheStartAndSetsTheNeutralTilt() {
			Fresh.game("firstTry=1");
			// A level tilt of 0 0 is outside the accepted range: the button sprite is 28 and
			// playMission stays on premission, as it also does at -0.8.
			Fresh.play("press missionButton\npress mission0\npress selectPlane\ntilt 0 0");
			Assert.Equal(28, Main.instance.premission.buttonSprite.spriteId);
			Fresh.play("press playMission");
			Assert.Contains("premission", Fresh.screens());
			Fresh.play("tilt 0 -0.8\npress playMission");
			Assert.Contains("premission", Fresh.screens());
			// At -0.5 the sprite turns to 29 and playMission starts the flight. The tilt is kept
			// with its sign flipped as the neutral value, 0.5, compared to three decimals.
			Fresh.play("tilt 0 -0.5");
			Assert.Equal(29, Main.instance.premission.buttonSprite.spriteId);
			Fresh.play("press playMission");
			Assert.Contains("gameControl", Fresh.screens());
			Assert.Equal(0.5f, GameData.calibrateValue, 3);
		}

		[Fact]
		public void storePurchasesStayUnpaidUntilPaidThenPayOut() {
			Fresh.game("firstTry=1");
			// Before any price arrives each coin pack reads Buy Now!. Pressing an unpaid pack adds
			// no coins and sends a Purchase Failed hit to analytics.
			Fresh.play("press initCoinIAP");
			Assert.Contains("goldPrice1: Buy Now!", Player.screen());
			Fresh.play("press coinPurchase0");
			Assert.Equal(0, GameData.currency);
			Assert.Contains(GoogleAnalyticsV3.hits, h => h.Contains("Purchase Failed"));

			// Once its product is marked paid, the same press pays out 100000 coins. The plane
			// pack, once paid, saves plane9 and plane16 as owned.
			AVOpenIAB.markPaid("flyinggold1");
			Fresh.play("press coinPurchase0");
			Assert.Equal(100000, GameData.currency);
			AVOpenIAB.markPaid("flyingplane1");
			Fresh.play("press initPlaneIAP\npress purchasePlanePack0");
			Assert.Equal(1, PlayerPrefs.GetInt("plane9"));
			Assert.Equal(1, PlayerPrefs.GetInt("plane16"));
		}

		[Fact]
		public void restoredStoreDetailsShowTheirPricesAndAreKept() {
			Fresh.game("firstTry=1");
			// A store detail known before the restore shows its price on its own pack, while a
			// pack without details keeps Buy Now!.
			OnePF.SkuDetails details = new OnePF.SkuDetails();
			details.Sku = "flyinggold2";
			details.Price = "$4.99";
			AVOpenIAB.addSkuDetails(details);
			Fresh.play("press restorePurchases\npress initCoinIAP");
			Assert.Contains("goldPrice2: $4.99", Player.screen());
			Assert.Contains("goldPrice1: Buy Now!", Player.screen());

			// After starting again from the preloader the restored price is still shown, so the
			// details outlive the restart.
			Player.start("preloader");
			Fresh.play("press initCoinIAP");
			Assert.Contains("goldPrice2: $4.99", Player.screen());
		}

		[Fact]
		public void theOfferTickerCountsDownAndLocksTheOffersWhenItRunsOut() {
			Fresh.start();
			// The offer's end is saved as DateTime ticks an hour ahead before the game starts. The
			// ticker therefore opens at 00:59 and some seconds, with the offer buttons active.
			PlayerPrefs.SetString("offerTime", DateTime.Now.AddHours(1).Ticks.ToString());
			PlayerPrefs.Save();
			Player.start("preloader");
			GameObject[] offers = Fresh.field<GameObject[]>(Main.instance.specialOffer, "purchaseButton");
			Assert.True(Main.instance._UIManager.offerTick.gameObject.activeInHierarchy);
			Assert.Matches("offerTimer: 00:59:[0-9][0-9]", Player.screen());
			Assert.True(offers[0].activeSelf);

			// Moving the end a second into the past hides the ticker and deactivates the offer
			// buttons within one 0.1-second wait.
			GameData.offerTime = DateTime.Now.AddSeconds(-1).Ticks;
			Fresh.play("wait 0.1");
			Assert.False(Main.instance._UIManager.offerTick.gameObject.activeSelf);
			Assert.False(offers[0].activeSelf);
		}

		[Fact]
		public void theVideoOfferPaysOnlyWhenAVideoWasShown() {
			Fresh.game("firstTry=1");
			// With no video available the fourth offer pays nothing. After makeVideoAvailable the
			// same press adds 1500 coins and saves them at once.
			Fresh.play("press initSpecialOffer\npress purchaseOffer3");
			Assert.Equal(0, GameData.currency);
			AVAdColony.makeVideoAvailable();
			Fresh.play("press purchaseOffer3");
			Assert.Equal(1500, GameData.currency);
			Assert.Equal(1500, PlayerPrefs.GetInt("currency"));
		}

		[Fact]
		public void settingsAreKeptAcrossARestart() {
			Fresh.game("firstTry=1");
			// toggleInvert sets the aircraft's INVERT to -1 immediately, and toggleMusic turns the
			// music label to OFF.
			Fresh.play("press initSettings\npress toggleInvert\npress toggleMusic");
			Assert.Equal(-1, Aircraft.INVERT);
			Assert.Contains("musicText: OFF", Player.screen());

			// After a restart both are kept: INVERT is still -1, the music volume is 0 while
			// effects stay at 1, and the settings screen shows both.
			Player.start("preloader");
			Assert.Equal(-1, Aircraft.INVERT);
			Assert.Equal(0f, AudioManager.manager.musicMasterVol);
			Assert.Equal(1f, AudioManager.manager.sfxMasterVol);
			Fresh.play("press initSettings");
			Assert.Contains("invertText: ON", Player.screen());
			Assert.Contains("sfxText: ON", Player.screen());
		}

		[Fact]
		public void theMainMenuOpensContactAndPolicyAndTheStartRegistersNotifications() {
			Fresh.game("firstTry=1");
			// Starting the game registers five notifications before any input.
			Assert.Equal(5, AndroidJavaClass.notifications.Count);
			// Contact and then policy each open one URL, recorded in press order, and nothing is
			// logged as an engine error.
			Fresh.play("press contact\npress policy");
			Assert.Equal(2, Application.openedURLs.Count);
			Assert.EndsWith("contact.php", Application.openedURLs[0]);
			Assert.EndsWith("privacy.php", Application.openedURLs[1]);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void screensAndEventsReachAnalytics() {
			Fresh.game("firstTry=1");
			// The start event is sent when the game starts, and the settings screen when it opens.
			// The last hit is the missions menu, the last screen entered.
			Fresh.play("press initSettings\npress initMainMenu\npress missionButton");
			Assert.Contains("Event: Game, Started the game, , 0", GoogleAnalyticsV3.hits);
			Assert.Contains("Screen: settings screen", GoogleAnalyticsV3.hits);
			Assert.Equal("Screen: mission screen", GoogleAnalyticsV3.hits[GoogleAnalyticsV3.hits.Count - 1]);
		}
	}
}
