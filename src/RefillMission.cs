/*
 * Runs a mid-air refuelling: once started, refuelAircraft flies forward at just under the player's
 * minimum air speed, climbing slowly up to 5000. Within 100 units of refuelTarget it moves toward
 * it at 1.05 times the player's speed while fuelProbe slides in; holding within 10 units with the
 * probe fully moved for fuelTimerMax seconds completes the mission, with radio hints along the
 * way.
 */
using UnityEngine;


public class RefillMission : MissionObject {
	public GameObject refillTube;
	public Transform fuelProbe;
	public float fuelTimerMax=2f;
	public Transform refuelAircraft;
	public Transform refuelTarget;
	float targetProbePos;
	float fuelTimer;
	bool started;
	float speed;

	// Use this for initialization
	void Start() {
	}

		
	public override void MissionStarted() {
		started = true;
		Main.instance.controls.actionButton.gameObject.SetActive(true);
		refuelAircraft.gameObject.SetActive(true);
		base.MissionStarted();
		Main.instance.controls.updateRadioText("Locate the fighter",10);
	}

	public override void init() {
		// The action button becomes the look-back control and the tube is mounted on the player
		// aircraft's back anchor; refuelAircraft stays hidden until MissionStarted.
		Main.instance.controls.actionButton.ID="lookBack";
		Main.instance.controls.actionButtonText.text="Look\nBack";
		RadarObject rader = Main.instance.controls.addRadarObject(refuelAircraft.transform,RadarObject.radarIcon.EnemyAircraft);
		rader.important=true;
		Main.instance.controls.addLockObject(refuelAircraft.transform,"Refuel");
		refillTube.transform.SetParent(Aircraft.activeAircraft.backAnchor);
		refillTube.transform.localPosition = Vector3.zero;
		fuelProbe.transform.localPosition = new Vector3(0f, 0f,8.29f);
		refuelAircraft.gameObject.SetActive(false);
		base.init();
	}
	// Update is called once per frame
	void Update() {
		if (Main.instance.gameHandler.isPaused) {
			return;
		}
		if (started) {
			// Offset of refuelTarget from a point 3 units ahead of the aircraft along its forward
			// axis.
			Vector3 targetDistance = refuelTarget.position - refuelAircraft.position -refuelAircraft.forward*3;
			Vector3 targetPos = refuelAircraft.position;
			if (targetDistance.magnitude < 100) {
				targetPos += targetDistance.normalized * Time.deltaTime * Aircraft.activeAircraft.speed*1.05f;
				// Rate 1 per second, so the probe takes one second to go fully from 0 to 1 or
				// back.
				targetProbePos = Mathf.MoveTowards(targetProbePos, 1, Time.deltaTime);
				Main.instance.controls.updateRadioText("Use rear view",0.2f);
			}else {
				if (targetPos.y <= 5000) {
					targetPos.y += 10*Time.deltaTime;
				}
				if (targetDistance.magnitude < 1500) {
					Main.instance.controls.updateRadioText("Fly in front of fighter",0.2f);
				}
				targetPos += refuelAircraft.forward * Aircraft.activeAircraft.minAirSpeed * Time.deltaTime*0.95f;
				targetProbePos = Mathf.MoveTowards(targetProbePos, 0, Time.deltaTime);
			}
			// A targetProbePos of 0 puts the probe at local Z 8.29, and 1 at the origin.
			fuelProbe.transform.localPosition=Vector3.Lerp(new Vector3(0f, 0f,8.29f),Vector3.zero,targetProbePos);
			
			if(targetProbePos>=0.99f) {
				if (targetDistance.magnitude <= 10) {
					Vector3 targetRot = targetPos - refuelAircraft.transform.position;
					targetRot.y = 0;
					// Yaws toward its direction of travel at up to 40 degrees per second, ignoring
					// pitch.
					refuelAircraft.transform.rotation = Quaternion.RotateTowards(refuelAircraft.transform.rotation,Quaternion.LookRotation(targetRot),40*Time.deltaTime);
					Main.instance.controls.updateRadioText("Hold steady",0.2f);
					// The timer only advances on frames within 10 units with the probe fully
					// moved.
					if (fuelTimer >= fuelTimerMax) {
						gameCompleted();
						started=false;
					} else {
						fuelTimer += Time.deltaTime;
					}
				} else {
					Main.instance.controls.updateRadioText("Adjust speed",0.2f);
				}
			}
			refuelAircraft.transform.position = targetPos;
		}
	}
}
