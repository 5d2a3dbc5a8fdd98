/*
 * Tracks a destroy mission by counting the remaining targets per enemy type. Start tallies the
 * targets list into two parallel lists. FireTarget.destroyed reports each kill through
 * collectObjective, which decrements that type's count. The mission completes once no type is
 * left.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestroyMission : MissionObject {

	public List<FireTarget> targets = new List<FireTarget>();
	public List<FireTarget.enemyType> targetUIDs = new List<FireTarget.enemyType>();
	public List<int> targetUIDsCount = new List<int>();


	// Use this for initialization
	void Start () {

		// Example: two BasicEnemy targets and one Building give targetUIDs [BasicEnemy, Building]
		// and counts [2, 1].
		foreach(FireTarget target in targets) {
			int index = targetUIDs.IndexOf(target.uid);
			if(index >= 0) {
				targetUIDsCount[index]++;
			} else {
				targetUIDs.Add(target.uid);
				targetUIDsCount.Add(1);
			}
		}
	}

	public override void collectObjective (GameObject obj)
	{
		FireTarget target = obj.GetComponent<FireTarget>();

		if(target != null) {
			int index = targetUIDs.IndexOf(target.uid);
			if(index >= 0) {
				targetUIDsCount[index]--;
				// A type is removed from both lists at the same index, so the lists stay aligned.
				if(targetUIDsCount[index] <= 0) {
					targetUIDsCount.RemoveAt(index);
					targetUIDs.RemoveAt(index);
				}
			}
		}

		// With an empty targets list this is already true, so the first collected object completes
		// the mission.
		if(targetUIDs.Count == 0) {
			gameCompleted();
		}

		base.collectObjective (obj);
	}

	// Update is called once per frame
	void Update () {
		if(Main.instance.gameHandler.isPaused) {
			return;
		}

		if(isActiveAndEnabled) {
		
			checkSaveDelay();
					
		}
	}
}
