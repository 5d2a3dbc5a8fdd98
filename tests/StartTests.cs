/*
 * Starts the game from the preloader scene on fresh saved preferences and checks where each start
 * lands: the main menu with saved coin and star totals, the first-try shortcut into mission 0's
 * premission, or the mission menu on later starts. Preferences are written after Fresh.start and
 * before Player.start, so the game reads them at startup.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
	public class StartTests {
		[Fact]
		public void theStartReachesTheMainMenuWithTheSavedCoinsAndStars() {
			Fresh.start();
			PlayerPrefs.SetInt("currency", 2500);
			// Two star keys are set, so the star counter expected below reads 2.
			PlayerPrefs.SetInt("star10", 1);
			PlayerPrefs.SetInt("star21", 1);
			// Storing 1 here skips the first-try path that the next test exercises.
			PlayerPrefs.SetInt("firstTry", 1);
			PlayerPrefs.Save();

			Player.start("preloader");

			Assert.Equal("game", Application.loadedLevelName);
			Assert.Contains("mainMenu", Fresh.screens());
			Assert.Contains("topBar", Fresh.screens());
			UIManager ui = Main.instance._UIManager;
			Assert.Equal("2500", ((tk2dTextMesh)Build.get(ui, "coinText")).text);
			Assert.Equal("2", ((tk2dTextMesh)Build.get(ui, "starText")).text);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void aFirstTrysMissionButtonGoesStraightToTheFirstMissionsPremission() {
			Fresh.start();
			Player.start("preloader");
			Assert.True(GameData.firstTry);

			Assert.Equal("", Player.command("press missionButton"));

			Assert.Contains("premission", Fresh.screens());
			Assert.DoesNotContain("missionMenu", Fresh.screens());
			Assert.Equal(0, Main.instance.gameHandler.activeMission.missionID);
			Assert.False(GameData.firstTry);
			Assert.Equal(1, PlayerPrefs.GetInt("firstTry"));
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void laterTheMissionButtonOpensTheMissionsMenuAndBackGoesToTheMainMenu() {
			Fresh.start();
			PlayerPrefs.SetInt("firstTry", 1);
			PlayerPrefs.Save();
			Player.start("preloader");

			Player.command("press missionButton");
			Assert.Contains("missionMenu", Fresh.screens());
			Player.command("key escape");
			Assert.Contains("mainMenu", Fresh.screens());
			Assert.DoesNotContain("missionMenu", Fresh.screens());
		}
	}
}
