/*
 * Checks how GameData saves, loads and counts stars, using a bare scene. setUp builds only a Main
 * whose HangarHandler holds three shop planes, one for each unlock method, then resets GameData.
 * Each test then writes GameData's static fields and arrays directly and checks the result in
 * memory or in PlayerPrefs. The plane ids double as the PlayerPrefs keys that hold their unlock
 * state.
 */
using System;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
	public class GameDataTests {
		static ShopItemAircraft plane(string id, ShopItem.unlockType method) {
			ShopItemAircraft item = Build.prefab<ShopItemAircraft>(id);
			// The item id is the PlayerPrefs key that unlockAircraft writes, here "plane1" to
			// "plane3".
			item.itemID = id;
			item.unlockMethod = method;
			return item;
		}

		// Main and its hangar, with three planes, as GameData reaches them.
		static HangarHandler setUp() {
			Fresh.start();
			HangarHandler hangar = null;
			Engine.build(() => {
				Main main = Build.node<Main>("Main", null);
				hangar = Build.node<HangarHandler>("Hangar", null);
				main.hangarHandler = hangar;
				hangar.aircraftsAll = new ShopItemAircraft[] {
					plane("plane1", ShopItem.unlockType.AlwaysAvailable),
					plane("plane2", ShopItem.unlockType.Purchase),
					plane("plane3", ShopItem.unlockType.IAP)
				};
			});
			// GameData is static, so it is reset here to keep values from an earlier test out of
			// this one.
			GameData.resetData();
			return hangar;
		}

		[Fact]
		public void saveThenLoadKeepsProgressThroughThePrefsFile() {
			setUp();
			GameData.star1[3] = 1;
			GameData.star3[3] = 1;
			GameData.special[2] = true;
			GameData.currency = 4321;
			// This value is far beyond the int range, so it only comes back intact if it is stored
			// as a full long.
			GameData.offerTime = 638000000000000000L;
			GameData.firstTry = false;
			GameData.save();
			PlayerPrefs.Save();
			// GameData.firstTry being false is stored as 1 under "firstTry".
			Assert.Equal(1, PlayerPrefs.GetInt("firstTry"));

			// Memory is overwritten with other values before loading, so every assert below can
			// only pass on values read back from the prefs file.
			GameData.resetData();
			GameData.firstTry = true;
			GameData.offerTime = -1;
			Application.persistentDataPath = Application.persistentDataPath;
			GameData.load();

			Assert.Equal(1, GameData.star1[3]);
			Assert.Equal(0, GameData.star2[3]);
			Assert.Equal(1, GameData.star3[3]);
			Assert.True(GameData.special[2]);
			Assert.False(GameData.special[1]);
			Assert.Equal(4321, GameData.currency);
			Assert.Equal(638000000000000000L, GameData.offerTime);
			Assert.False(GameData.firstTry);
			// Two stars: star1 and star3 of level 3.
			Assert.Equal(2, GameData.getStarCount());
		}

		[Fact]
		public void aFreshSaveIsAFirstTry() {
			setUp();
			GameData.firstTry = false;
			GameData.load();
			// With nothing saved, load marks the player as on a first try and with no currency.
			Assert.True(GameData.firstTry);
			Assert.Equal(0, GameData.currency);
		}

		[Fact]
		public void starCountLeavesOutALevelWithANegativeTotal() {
			setUp();
			GameData.star1[0] = -135;
			GameData.star1[1] = 1;
			GameData.star2[1] = 1;
			GameData.star1[5] = 1;
			// Level 0 totals -135, so it is left out of the count. Level 1 gives 2 and level 5
			// gives 1, which makes 3.
			Assert.Equal(3, GameData.getStarCount());
			Assert.Equal(-135, GameData.getStarInLevel(0));
		}

		[Fact]
		public void unlockAircraftSavesItsPlaneAndResetsTheOthersInMemory() {
			HangarHandler hangar = setUp();
			// plane3 is unlocked only in memory. Because its pref stays 0, unlocking plane2 locks
			// it again, while plane1 stays unlocked as always available, even with a pref of 0.
			hangar.aircraftsAll[2].unlocked = true;
			GameData.unlockAircraft("plane2");

			Assert.True(hangar.aircraftsAll[0].unlocked);
			Assert.True(hangar.aircraftsAll[1].unlocked);
			Assert.False(hangar.aircraftsAll[2].unlocked);
			Assert.Equal(1, PlayerPrefs.GetInt("plane2"));
			Assert.Equal(0, PlayerPrefs.GetInt("plane3"));
			Assert.Equal(0, PlayerPrefs.GetInt("plane1"));
		}
	}
}
