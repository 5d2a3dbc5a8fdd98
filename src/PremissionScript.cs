/*
 * Drives the pre-mission screen: init shows it with the active mission's description, or its name
 * when the description is empty, and hides the top bar. Stunt missions first show the connect
 * screen until startCalibrate swaps in the button. Every frame the button sprite shows whether the
 * device is tilted into the accepted range.
 */
using UnityEngine;

public class PremissionScript : MonoBehaviour {
	private const int needCalibrateSprite= 28;
	private const int calibratedSprite=29;
	public tk2dTextMesh missionText;
	public GameObject connectScreen;
	public tk2dSprite buttonSprite;
	void Start() {
	}

	public void init() {
		gameObject.SetActive(true);
		AudioManager.manager.playDayMusic();
		if (Main.instance.gameHandler.activeMission.missionDesc.Length == 0) {
			missionText.text = Main.instance.gameHandler.activeMission.missionName;
		} else {
			missionText.text = Main.instance.gameHandler.activeMission.missionDesc;
		}
		Main.instance._UIManager.topBar.SetActive(false);

		if (Main.instance.gameHandler.activeMission.gameMode == MissionObject.MissionType.StuntMode) {
			buttonSprite.gameObject.SetActive(false);
			connectScreen.SetActive(true);
		} else {
			buttonSprite.gameObject.SetActive(true);
			connectScreen.SetActive(false);
		}
	}

	public void startCalibrate() {
		connectScreen.SetActive(false);
		buttonSprite.gameObject.SetActive(true);
	}

	public static bool isCalibrated() {
		float y = Input.acceleration.y;

		// Calibrated means accelerometer Y between -0.75 and -0.35, both ends included.
		if (y <= -0.35f && y >= -0.75f) {
			return true;
		}
		return false;
	}

	void Update () {
		if (isCalibrated()){
			buttonSprite.SetSprite(calibratedSprite);
		} else {
			buttonSprite.SetSprite(needCalibrateSprite);
		}

	}

}
