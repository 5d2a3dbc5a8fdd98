/*
 * Lists one free-flight mission. Start fills in the title, first-star reward, distance and
 * passenger text, leaving the passenger line blank when no seats are needed. selectMission makes
 * this the active mission and starts it only if the active aircraft has at least as many seats as
 * the mission requires.
 */
using UnityEngine;

public class FreeMissionButton : MonoBehaviour {
	
	public MissionObject mission;
	
	public tk2dSprite icon;
	
	public tk2dTextMesh titleText; 
	public tk2dTextMesh rewardText; 
	public tk2dTextMesh distanceText;
	public tk2dTextMesh seatsText;
	public float distance;
	
	// Use this for initialization
	void Start () {
		titleText.text = mission.missionDesc;
		rewardText.text = mission.rewardStar1.ToString();
		distanceText.text = distance.ToString();
		
		if(mission.seatRequirement > 0)
			seatsText.text = "Passenger: " + mission.seatRequirement;
		else seatsText.text = string.Empty;
		
	}
	
	void selectMission () {
		if(Aircraft.activeAircraft.seats >= mission.seatRequirement){
			Main.instance.gameHandler.activeMission = mission;
			Main.instance.freeMissionUI.mission.startOtherMission();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
