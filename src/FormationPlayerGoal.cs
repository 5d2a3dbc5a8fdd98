/*
 * Acts as the player's goal volume in a formation mission. Being inside any trigger collider for
 * the active formation's validDuration reports success to the mission. The remaining seconds are
 * shown as radio text meanwhile.
 */
using UnityEngine;

public class FormationPlayerGoal : MonoBehaviour {

	public FormationFlyingMission mission;
	bool startCount;
	float insideTimer;

	void Start() {
		RadarObject o = Main.instance.controls.addRadarObject(transform,RadarObject.radarIcon.PointGreen);
		o.important = true;
		Main.instance.controls.addLockObject(transform,"Formation");
	}

	void OnTriggerEnter(Collider other) {
		startCount = true;
	}

	/// <summary>
	/// Leaving the volume resets the timer, so the time must be spent inside without a break.
	/// </summary>
	void OnTriggerExit(Collider other) {
		startCount = false;
		insideTimer = 0;
	}

	void Update() {
		if(startCount) {
			if(insideTimer >= mission.activeFormation.validDuration) {
				mission.collectObjective(gameObject);
				startCount = false;
				insideTimer = 0;
			} else {
				// The countdown is rounded up. Example: validDuration 2 with 0.3 s elapsed shows
				// 2.
				Main.instance.controls.updateRadioText("Stay in the formation for " + Mathf.CeilToInt(mission.activeFormation.validDuration - insideTimer),0.1f);
				insideTimer += Time.deltaTime;
			}
		}
	}
}
