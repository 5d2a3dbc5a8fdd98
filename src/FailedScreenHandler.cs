/*
 * Shows the mission-failed panel: init activates it, logs the failure with the mission ID, hides
 * the ad banner, and shows the retry button only when the active mission allows a retry.
 */
using UnityEngine;

public class FailedScreenHandler : MonoBehaviour {
	public tk2dSprite retryButton;
	
	public tk2dTextMesh reasonText;
	// Use this for initialization
	void Start () {
	}
	
	public void init(){
		
		gameObject.SetActive(true);
		
		Main.instance.AnalyticsLogEvent("Game", "Level " + Main.instance.gameHandler.activeMission.missionID + " Failed");
		AVAdMobManager.hideBanner();
		if(Main.instance.gameHandler.activeMission.canRetry())
			retryButton.gameObject.SetActive(true);
		else retryButton.gameObject.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
	}
}
