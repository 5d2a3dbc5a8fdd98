/*
 * Fills one mission tile of the mission menu from saved progress and handles presses on it. init
 * has three paths. Stunt missions return at once, leaving the tile as it is. Tiles with starNeeded
 * of 0 show the earned stars, the title and the reward still available. Other tiles show a lock
 * star and the requirement until the player's total star count reaches it. Free-flight missions
 * then replace the reward text with a flight-time readout. missionSelected makes this mission
 * Main's active mission and asks the menu for the confirm screen.
 */
using UnityEngine;

public class MissionSelectButton : MonoBehaviour 
{
	public MissionsMenu menu;
	public MissionObject mission;

	[SerializeField]
	private int starNeeded;

	[SerializeField]
	private tk2dTextMesh titleText;

	[SerializeField]
	private tk2dTextMesh rewardText;

	[SerializeField]
	private tk2dTextMesh starNeededText;

	[SerializeField]
	private tk2dSprite levelPreview;

	[SerializeField]
	private GameObject star1;

	[SerializeField]
	private GameObject star2;

	[SerializeField]
	private GameObject star3;

	// Use this for initialization
	void Start () 
	{
		if (levelPreview != null)
			levelPreview.SetSprite (mission.previewSpriteID);
	}

	public void init()
	{
		if (mission.gameMode == MissionObject.MissionType.StuntMode)
			return;

		if (starNeeded == 0) {
			int starInLvl = GameData.getStarInLevel (mission.missionID);

			star1.gameObject.SetActive (GameData.star1[mission.missionID] == 1);
			star2.gameObject.SetActive (GameData.star2[mission.missionID] == 1);
			star3.gameObject.SetActive (GameData.star3[mission.missionID] == 1);
	
			titleText.text = mission.missionName;

			// The first-star reward is paid in full only until earned, then at 10% rounded down;
			// for example 95 becomes 9. The rewards for stars two and three are always added.
			int rewardVal = 0;
			if(GameData.star1[mission.missionID] == 0)
			{
				rewardVal = mission.rewardStar1;
			}
			else
			{
				rewardVal = Mathf.FloorToInt(mission.rewardStar1*0.1f);
			}

			rewardVal += mission.rewardStar2+mission.rewardStar3;

			rewardText.text = "+" + rewardVal;
		}
		else
		{
			int thisStarCount = GameData.getStarCount();
			
			// starNeededText is only written while the requirement is unmet.
			if (thisStarCount >= starNeeded)
			{
				star1.gameObject.SetActive(false);
			}
			else
			{
				starNeededText.text = starNeeded.ToString();
				
				star1.gameObject.SetActive(true);
			}
		}

		if (mission.gameMode == MissionObject.MissionType.FreeFlight) 
		{
			// A stored star1 value of -125 gives 125, shown as "02:05". Any value of zero or above
			// gives "00:00".
			int flyTime = Mathf.Max(0,Mathf.FloorToInt(-(float)GameData.star1[mission.missionID]));

			int hours = Mathf.FloorToInt(flyTime/60f);
			int minutes = flyTime % 60;
			string totalTime = "Total Flight Time: ";

			if(hours < 10)
				totalTime += "0" + hours + ":";
			else
				totalTime += hours + ":";

			if(minutes < 10)
				totalTime += "0" + minutes;
			else
				totalTime += minutes;

			rewardText.text = totalTime;
		}
	}

	public void missionSelected()
	{
		// A swipe in the menu sets this timer to 1 and the menu counts it down, so a press within
		// about a second of a swipe is ignored.
		if (Main.instance.missionMenu.disablePressTimer <= 0) 
		{
			if(mission.gameMode == MissionObject.MissionType.StuntMode)
			{ 
				// Stunt missions show a video advert and skip the star requirement.
				Main.instance._UIManager.showVideoAdvert(1);

				Main.instance.activeMission = mission;
				Main.instance.missionMenu.showConfirmScreen();
			}
			else
			{
				int starCount = GameData.getStarCount();

				if (starCount >= starNeeded)
				{
					Main.instance.activeMission = mission;
					Main.instance.missionMenu.showConfirmScreen();
				}
			}
		}
	}

	void Update()
	{
	}
}
