/*
 * One race checkpoint in a chain linked by nextGuide: init arms it and shows its marker, and
 * passing it while armed reports the collection to the active mission, hides it and arms the next
 * one. Awake registers a grey radar icon, which turns green and important for an armed
 * intermediate checkpoint and becomes the race icon on the last one.
 */
using UnityEngine;

public class RaceGuide : GuideHandler {
	public RaceGuide nextGuide;
	public GameObject display;
	public int pos = 0;
	public RadarObject radarObject;
	public bool appearAtStart = false;
	public bool needPass = false;
	public bool rayGround = false;
	void Start() {
		if (nextGuide==null) {
			radarObject.spriteID = RadarObject.radarIcon.Race;
			radarObject.updateSprite();
		}
		display.SetActive(needPass || appearAtStart);
	}

	void Awake() {
		// Awake runs at instantiation, so the radar icon exists before init or Start touch it.
		radarObject=Main.instance.controls.addRadarObject(display.transform, RadarObject.radarIcon.pointGrey);
	}

	public override void init() {
		if (nextGuide != null) {
			radarObject.spriteID = RadarObject.radarIcon.PointGreen;
			radarObject.updateSprite();
			radarObject.important = true;
		}
		needPass = true;
		display.SetActive(true);
		base.init();
	}

	public override void triggeredEnemy(GameObject obj) {
		EnemyMover e = obj.GetComponent<EnemyMover>();
		if (e != null) {
			// Enemy progress only rises, so passing an earlier ring again never lowers it.
			e.intValue = Mathf.Max(e.intValue, pos);
		}
		base.triggeredEnemy(obj);
	}

	public override void triggered() {
		if (needPass) {
			AudioManager.manager.playSfx2D(AudioManager.manager.checkpointSfx);
			Main.instance.gameHandler.activeMission.collectObjective(gameObject);
			display.SetActive(false);
			needPass = false;
			if (nextGuide != null) {
				Destroy(radarObject.gameObject);
				nextGuide.init();
			}
		}
		base.triggered();
	}

	void Update() {
	}
	
}
