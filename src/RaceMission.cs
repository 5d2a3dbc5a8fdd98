/*
 * Runs a ring race against AI planes. init lays rings at fixed spacing along the path points,
 * chains them as checkpoints and reattaches path points to the rings so the AI flies through them.
 * Passing the last ring ends the race, with stars set by how many AI planes finished first. Each
 * frame ranks the player by checkpoint progress and distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceMission : MissionObject {
	public RaceGuide raceGuide;
	[SerializeField]
	private bool rayground = false;
	public PathData[] paths;
	public EnemyMover[] AIPlanes;
	public List<RaceGuide> guides = new List<RaceGuide>();
	public float ringDistance=30;
	public float ringScale=8;
	public LockObject lockObject;
	public int playerPos;
	public List<EnemyMover> finishBeforePlayer = new List<EnemyMover>();
	public bool ringAppearAtStart = false;

	[SerializeField]
	private float minSpeed=0.5f;
	[SerializeField]
	private float maxSpeed=0.7f;
	int numRingsAll;
	bool inRace=true;

	void Start() {
		Main.instance.controls.racePosObject.SetActive(true);
		//assign sub model
		for (int i=0; i < AIPlanes.Length; i++) {
			EnemyMover Ai = AIPlanes[i];
			Ai.baseSpeed = Ai.randomSpeed = 0;
			Ai.baseTurn = Ai.randomTurn = Aircraft.activeAircraft.turnSpeedAirAngleMax;

			// Each AI wears a copy of the player's sub model with self-spinning propellers and
			// every collider removed.
			Transform model = (Transform)Instantiate(Aircraft.activeAircraft.subModel);
			model.SetParent(Ai.transform);
			model.localPosition = Vector3.zero;
			model.localRotation = Quaternion.identity;
			Transform[] models = model.GetComponentsInChildren<Transform>();
			foreach (Transform t in models) {
				Propeller propeller = t.GetComponent<Propeller>();
				if (propeller != null) {
					propeller.autoTurn = true;
				}
				Collider[] col=t.GetComponents<Collider>();
				foreach (Collider c in col) {
					Destroy(c);
				}
			}
		}
	}

	public override void init() {
		Main.instance.controls.racePosText.text=string.Empty;
		// Retargeted to the first AI plane once the rings exist, then to the nearest plane ahead.
		lockObject = Main.instance.controls.addLockObject(transform,string.Empty);
		lockObject.bendObject = false;
		//hide planes
		for (int i=0; i < AIPlanes.Length; i++) {
			AIPlanes[i].gameObject.SetActive(false);
			Main.instance.controls.addRadarObject(AIPlanes[i].transform, RadarObject.radarIcon.EnemyAircraft);
		}
		// create guide from paths
		if (paths.Length >= 2) {
			float remainder = 0;
			for (int i=0; i < paths.Length - 1; i++) {
				PathData pathStart = paths[i];
				PathData pathEnd = paths[i + 1];
				Vector3 orientation = pathEnd.transform.position - pathStart.transform.position;
				Vector3 orientationUnit = orientation.normalized;
				Quaternion targetRotation = Quaternion.LookRotation(orientation);
				float distance = orientation.magnitude;
				// E.g. a segment of 50 with remainder 20: floor(30 / 30) + 1 = 2 rings, at 20 and
				// 50 in.
				int numRings = Mathf.FloorToInt((distance - remainder) / ringDistance) + 1;
				// A point shared by two segments keeps the speed set by the later one.
				pathStart.targetSpeed = pathEnd.targetSpeed = Aircraft.activeAircraft.topAirSpeed * Random.Range(minSpeed, maxSpeed);
				for (int j=0; j < numRings; j++) {
					RaceGuide ringCheck = (RaceGuide)Instantiate(raceGuide, pathStart.transform.position + (orientationUnit * (ringDistance * j + remainder)), targetRotation);
					ringCheck.rayGround = rayground;
					ringCheck.transform.localScale = Vector3.one * ringScale;
					ringCheck.transform.SetParent(transform);
					guides.Add(ringCheck);
					// Positions are 1-based, matching the playerPos and enemy progress values held
					// after passing that ring.
					ringCheck.pos = guides.Count;
					ringCheck.appearAtStart=ringAppearAtStart;
					numRingsAll++;
				}
				// E.g. distance 100, ringDistance 30, remainder 0: rings at 0, 30, 60 and 90,
				// leftover 10, so the next segment's first ring sits 20 in.
				remainder = ringDistance - (distance - remainder - (numRings - 1) * ringDistance);
			}
		}

		lockObject.target = AIPlanes[0].transform;

		//Create path for AI
		PathData[] paths1 = new PathData[guides.Count + 1];
		for (int i=0; i < paths1.Length; i++) {
			if (i < paths.Length) {
				paths1[i] = paths[i];
			} else {
				paths1[i] = (PathData)Instantiate(paths[0]);
			}
		}
		for (int i=0; i < paths1.Length; i++) {
			PathData[] p = new PathData[1];
			p[0] = paths1[(i + 1) % paths1.Length];
			paths1[i].nextPaths = p;
		}
		for (int i=0; i < guides.Count - 1; i++) {
			RaceGuide g = guides[i];
			RaceGuide nG = guides[i + 1];
			// Each point sits at its ring's centre and the points link in a loop, so the AI route
			// runs ring to ring; the last ring keeps no nextGuide.
			paths1[i].transform.SetParent(g.transform);
			paths1[i + 1].transform.SetParent(nG.transform);
			paths1[i].transform.localPosition = Vector3.zero;
			paths1[i + 1].transform.localPosition = Vector3.zero;
			g.nextGuide = nG;
		}
		paths=paths1;
		guides[0].init();
		base.init();
	}

	public override void MissionStarted() {
		for (int i=0; i < AIPlanes.Length; i++) {
			AIPlanes[i].gameObject.SetActive(true);
		}
		base.MissionStarted();
	}
	
	public override void collectObjective (GameObject obj) {
		numRingsAll--;
		if (numRingsAll == 0) {
			inRace = false;
			Destroy(lockObject);
			// E.g. two planes finishing first gives one star, still a win; three or more fail the
			// race.
			int star = calcStar();
			if(star > 0) {
				gameCompleted();
			} else {
				// A race lost at the finish cannot be flown again from a checkpoint.
				haveCheckPoint = false;
				Aircraft.activeAircraft.gameObject.SetActive(false);
				Main.instance.initFailedScreen("Finish atleast in 3rd position");
			}
		} else {
			RaceGuide r = obj.GetComponent<RaceGuide>();
			// playerPos only grows and is the checkpoint calcPoints scores the player with.
			playerPos = Mathf.Max(r.pos, playerPos);
			r.nextGuide.init();
		}
		base.collectObjective(obj);
	}

	int calcStar() {
		switch (finishBeforePlayer.Count) {
			case 0:
				return 3;
			case 1:
				return 2;
			case 2:
				return 1;
			default:
				return 0;
		}
	}

	float calcPoints(Transform obj,int checkpoint) {
		// E.g. checkpoint 3 and 400 units from the next ring scores 29,999,600, ahead of any plane
		// on checkpoint 2. guides[checkpoint] is the next ring since positions are 1-based; after
		// the last ring nothing is subtracted.
		float points = checkpoint * 10000000; 
		if (checkpoint < guides.Count) {
			Vector3 t = guides[checkpoint].transform.position - obj.position;
			t.y = 0;
			points -= t.magnitude;
		}
		return points;
	}

	void Update() {
		if (Main.instance.gameHandler.isPaused) {
			return;
		}
		if (inRace) {
			checkSaveDelay();
			float planePoint = calcPoints(Aircraft.activeAircraft.transform,playerPos);

			// Rank starts at first and drops one place for each AI plane that has finished or
			// scores above the player.
			int pos=1;
			//get enemy pos 
			float enemyPointTarget= float.MaxValue;
			for (int i=0; i < AIPlanes.Length; i++) {
				float e=calcPoints(AIPlanes[i].transform,AIPlanes[i].intValue);
				if (AIPlanes[i].intValue>=guides.Count) {
					if (finishBeforePlayer.IndexOf(AIPlanes[i])<0) {
						finishBeforePlayer.Add(AIPlanes[i]);
					}
					pos++;
				}else if (e > planePoint){
					// Among planes ahead, the lowest score is the closest in front, so the lock
					// marker follows it; with none ahead it keeps its last target.
					if (enemyPointTarget>e) {
						lockObject.target = AIPlanes[i].transform;
						enemyPointTarget = e;
					}
					pos++;
				}
			}
			switch (pos) {
				case 1:
					Main.instance.controls.racePosText.text = "1st";
					break;
				case 2:
					Main.instance.controls.racePosText.text = "2nd";
					break;
				case 3:
					Main.instance.controls.racePosText.text = "3rd";
					break;
				default:
					Main.instance.controls.racePosText.text = pos.ToString()+ "th";
					break;
			}
		}
	}
}
