/*
 * Runs a survival mission: the player clears checkpoints in array order, then a countdown of
 * surviveDuration seconds runs and completes the mission when it ends. With no checkpoints the
 * countdown starts at once, and the final checkpoint object, if set, is shown when it starts.
 */
using UnityEngine;

public class SurviveMission : MissionObject {
	[SerializeField]
	private NormalCheckpoint[] checkpoints;
	[SerializeField]
	private GameObject finalCheckPoint;
	[SerializeField]
	private float surviveDuration;

	float surviveTimer;
	RadarObject radar;
	int checkpointQueue;
	bool count;


	// Use this for initialization
	void Start () {
	
	}
	
	public override void init () {
		surviveTimer = surviveDuration;
		if (checkpoints.Length == 0) {
			initCountDown();
		} else {
			for (int i = 0; i < checkpoints.Length; i++) {
				checkpoints[i].gameObject.SetActive(true);

			}
			checkpoints[0].init();
		}
		base.init();
	}

	void initCountDown() {
		if (finalCheckPoint != null) {
			finalCheckPoint.SetActive(true);
		}
		count = true;
	}

	public override void collectObjective (GameObject obj) {
		Destroy(checkpoints[checkpointQueue].gameObject);
		checkpointQueue++;
		if (checkpointQueue == checkpoints.Length) {
			initCountDown();
		} else {
			checkpoints[checkpointQueue].init();
		}
		base.collectObjective(obj);
	}

	void Update() {
		if (Main.instance.gameHandler.isPaused) {
			return;
		}
		if (count) {
			if (surviveTimer <= 0) {
				count = false;
				gameCompleted();
			} else {
				// Unscaled time, so a changed time scale does not stretch the countdown; paused
				// frames are skipped above.
				surviveTimer -= Time.unscaledDeltaTime;
			}
		}
	}
}
