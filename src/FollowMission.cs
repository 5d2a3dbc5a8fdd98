/*
 * Runs a chase mission in which the player must close to within minRange of followObject. init
 * adds the target's radar and lock markers but keeps it hidden until MissionStarted. Update
 * completes the mission once the distance check passes.
 */
using UnityEngine;

public class FollowMission : MissionObject {


	public EnemyMover followObject;
	[SerializeField]private PathData[] paths;
	public float minRange = 200f;
	private float timer = 10f;

	void Start() {

		foreach(PathData p in paths) {
			// Each path's targetSpeed is 65% of the player's top air speed. Example: top speed 100
			// gives 65.
			p.targetSpeed = Aircraft.activeAircraft.topAirSpeed * 0.65f;
		}
	}

	public override void init ()
	{
		followObject.gameObject.SetActive(false);

		RadarObject o = Main.instance.controls.addRadarObject(followObject.transform,RadarObject.radarIcon.EnemyAircraft);

		LockObject lockObj = Main.instance.controls.addLockObject(followObject.transform, "Follow");
		lockObj.bendObject = false;
		o.important = true;
		base.init ();

	}

	public override void MissionStarted ()
	{
		followObject.gameObject.SetActive(true);
		base.MissionStarted ();
	}


	// Update is called once per frame
	void Update () {
		// Stops the distance check after the game has finished, so the completion call is not
		// repeated.
		if(GameHandler.gameFinished) {
			return;
		}

		if((Aircraft.activeAircraft.transform.position - followObject.transform.position).magnitude <= minRange) {
			gameCompleted();
		}
	}
}
