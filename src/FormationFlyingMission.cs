/*
 * Runs a formation-flying mission. A formation object moves along a chain of PathData waypoints,
 * and AI members copied from the player's model follow its slots. The player must hold the last
 * slot. FormationPlayerGoal reports each success through collectObjective. After a short delay,
 * Update swaps in the next formation from the formations queue or completes the mission. init must
 * run before Update, because Update reads activeFormation, playerFormationPos and currentPath.
 */
using UnityEngine;

public class FormationFlyingMission : MissionObject {


	public enum FormationType {
		Diamond,
		V,
		Ladder,
		Wedge
	}

	public int formationMember;

	public EnemyMover[] members;
	public Transform playerSlot;
	private Transform playerFormationPos;
	public FormationType[] formations;
	public PathData currentPath;
	public FormationData activeFormation;

	private int currentFormationQueue;
	private float speed;

	private Vector3 cameraAnchor;
	private Vector3 cameraShake;

	private float delayUpdate = -1f;
	private bool updateCam = true;

	// Use this for initialization
	void Start () {
	
		for(int i = 0; i < members.Length;i++) {
			EnemyMover mover = members[i];

			// Each member gets a copy of the player's sub-model with propellers set to auto-turn
			// and every collider removed, so the copies are visual only.
			var instance =(Transform) Instantiate(Aircraft.activeAircraft.subModel);
			instance.SetParent(mover.transform);
			instance.localPosition = Vector3.zero;
			instance.localRotation = Quaternion.identity;
			foreach(Transform trans in instance.GetComponentsInChildren<Transform>()) {
				Propeller p = trans.GetComponent<Propeller>();
				if(p != null) {
					p.autoTurn = true;
				}

				Collider[] colls = trans.GetComponents<Collider>();
				foreach(Collider c in colls) {
					Destroy(c);
				}
			}
			
			// Only the first formationMember movers start 180 units behind their slot, with up to
			// 2 units of random offset; the rest start inactive.
			if(i < formationMember) {
				mover.transform.position = mover.follow.position - activeFormation.transform.forward * 180f + Random.insideUnitSphere * 2f;
				mover.transform.rotation = activeFormation.transform.rotation;
				mover.gameObject.SetActive(true);
			} else {
				mover.gameObject.SetActive(false);
			}
		}

	}

	public override void MissionStarted ()
	{
		Aircraft.activeAircraft.transform.position = playerSlot.position - activeFormation.transform.forward * 100f;
		Aircraft.activeAircraft.transform.LookAt(playerSlot.position);
		// Every member is activated here, including those beyond formationMember.
		for(int i = 0; i < members.Length; i++) {
			members[i].gameObject.SetActive(true);
		}
		Main.instance.controls.updateRadioText("Do the " +  activeFormation.formationName + "!",10f);
		playerSlot.gameObject.SetActive(true);
		updateCam = false;

		base.MissionStarted();
	}

	void updateFormation() {
		// The formation enum value indexes the gameHandler's formation prefab array, and
		// currentFormationQueue selects the next entry in this mission's sequence.
		FormationData newForm = (FormationData) Instantiate(Main.instance.gameHandler.formations[(int)formations[currentFormationQueue]]);
		newForm.transform.SetParent(transform);

		// The player's target is always the formation's last slot, and the AI members take slots 0
		// to formationMember-1.
		playerFormationPos = newForm.positions[newForm.positions.Length - 1];

		for(int i = 0; i < formationMember;i++) {
			EnemyMover mover = members[i];
			mover.AI = EnemyMover.moveType.follow;
			mover.follow = newForm.positions[i];
		}

		// Unity defers Destroy to the end of the frame, so the old formation's position and
		// rotation can still be copied to the new one.
		if(activeFormation != null) {
			Destroy(activeFormation.gameObject);
			newForm.transform.position = activeFormation.transform.position;
			newForm.transform.rotation = activeFormation.transform.rotation;
		}

		activeFormation = newForm;
		currentFormationQueue++;

	}

	public override void collectObjective (GameObject obj)
	{
		// With the player alive, the slot is hidden and the next formation comes 0.4 s later. With
		// armor at 0, delayUpdate is 0, so Update never advances.
		if(Aircraft.activeAircraft.armor > 0) {
			delayUpdate = 0.4f;
			playerSlot.gameObject.SetActive(false);
		} else {
			delayUpdate = 0f;
		}
		base.collectObjective (obj);
	}

	public override void init ()
	{
		playerSlot.gameObject.SetActive(false);
		updateFormation();

		// The formation starts at the current waypoint facing its first successor, which becomes
		// the waypoint to fly toward.
		PathData path = currentPath.nextPaths[0];

		activeFormation.transform.position = currentPath.transform.position;
		activeFormation.transform.LookAt(path.transform.position);
		currentPath = path;

		premissionCamPosition.transform.SetParent(activeFormation.transform);
		// The pre-mission camera sits 150 units behind and 25 units above the formation, looking
		// at it. It sways around this anchor while updateCam is true.
		premissionCamPosition.transform.localPosition = cameraAnchor = Vector3.back * 150 + Vector3.up * 25;
		premissionCamPosition.transform.LookAt(activeFormation.transform.position);

		updateCam = true;

		base.init ();
		this.enabled = true;
		// Cruise speed is 54% of the player's top air speed. Example: top speed 100 gives 54.
		speed = Aircraft.activeAircraft.topAirSpeed * 0.54f;
	}
	
	// Update is called once per frame
	void Update () {
		if(Main.instance.gameHandler.isPaused) {
			return;
		}
		if(updateCam) {
			premissionCamPosition.transform.localPosition = cameraAnchor + cameraShake;
			// Slow sine sway with amplitudes of 4, 5 and 12 units on x, y and z.
			cameraShake.x = Mathf.Sin(Time.time * 0.4f) * 4;
			cameraShake.y = Mathf.Sin(Time.time * 0.34f) * 5;
			cameraShake.z = Mathf.Sin(Time.time * 0.65f) * 12;
		}
		if(delayUpdate > 0) {
			delayUpdate -= Time.deltaTime;
			// Acts only on the frame the countdown crosses zero. When the queue index equals the
			// number of formations, none are left and the mission completes.
			if(Aircraft.activeAircraft.armor > 0 && delayUpdate <= 0) {
				if(currentFormationQueue == formations.Length) {
					gameCompleted();
				} else {
					updateFormation();
					playerSlot.gameObject.SetActive(true);
					Main.instance.controls.updateRadioText("Good job! " + activeFormation.formationName + ", now!",10f);
				}
			}
		}

		checkSaveDelay();

		Vector3 dir = currentPath.transform.position - activeFormation.transform.position;

		// The waypoint counts as reached once it is within one frame of travel at 10 units/s. The
		// next waypoint is then picked at random from its successors.
		if(dir.magnitude <= 10f * Time.deltaTime) {
			currentPath = currentPath.nextPaths[Random.Range(0,currentPath.nextPaths.Length)];
		} else {
			Quaternion targetRot = Quaternion.LookRotation(dir);
			// Turns toward the waypoint at the path's turnSpeed in degrees per second.
			activeFormation.transform.rotation = Quaternion.RotateTowards(activeFormation.transform.rotation,targetRot, currentPath.turnSpeed * Time.deltaTime);
		}
		// 50 units/s before the mission starts, 15 times the cruise speed during the hand-over
		// delay, and cruise speed otherwise.
		if(updateCam) {
			activeFormation.transform.position = Vector3.MoveTowards(activeFormation.transform.position,currentPath.transform.position, 50f * Time.deltaTime);
		} else if(delayUpdate > 0) {
			activeFormation.transform.position = Vector3.MoveTowards(activeFormation.transform.position,currentPath.transform.position, speed * 15f * Time.deltaTime);
		} else {
			activeFormation.transform.position = Vector3.MoveTowards(activeFormation.transform.position,currentPath.transform.position, speed * Time.deltaTime);
		}
		// The player's goal trails the formation's last slot by speed units. Example: speed 54
		// puts it 54 units behind.
		playerSlot.position = playerFormationPos.position - activeFormation.transform.forward * speed;
	}
}
