/*
 * Gives a shootable target its health, its radar and lock markers and its reaction to being
 * destroyed. Projectiles lower health through hitByProjectile. At zero health, destroyed reports
 * the kill to an active Destroy mission, plays audio, reveals showOnDestroy and removes the
 * object. initLock and endLock toggle the lock marker created in init.
 */
using UnityEngine;

public class FireTarget : MonoBehaviour {

	public enum enemyType {
		BasicEnemy,
		Building,
		Fire
	}

	[SerializeField] bool bendObject;
	public enemyType uid;
	public float weight;
	public Transform lockTarget;
	public string Name;

	private LockObject lockObject;
	[Range(0.1f, 10)] public float weightMultiplier = 1;
	public bool importantTarget = true;
	public float health = 16;
	[SerializeField] RadarObject.radarIcon radarIcon = RadarObject.radarIcon.EnemyAircraft;

	public AudioClip[] destroyAudio;
	public AudioClip[] hitAudio;
	public GameObject showOnDestroy;

	private bool addRadar = true;

	// Use this for initialization
	void Start () {

		init();
	}
	/// <summary>
	/// Virtual so subclasses can re-run it, and the addRadar flag keeps a second call from adding
	/// another radar marker. The lock marker is only created for important targets, so initLock and
	/// endLock do nothing for the others.
	/// </summary>
	public virtual void init() {
		if(importantTarget) {
			addLockObject();
			if(addRadar) {
				RadarObject obj = Main.instance.controls.addRadarObject(transform, radarIcon);
				obj.important = true;
				addRadar = false;
			}
		}
		if(showOnDestroy != null) {
			showOnDestroy.SetActive(false);
		}
	}

	void addLockObject() {
		if(lockObject == null) {
			// With no lockTarget set, the lock marker follows this object's own transform.
			if(lockTarget == null) {
				lockTarget = transform;
			}

			if(lockObject == null) {
				lockObject = Main.instance.controls.addLockObject(lockTarget,Name);
				lockObject.bendObject = bendObject;
			}
		}
	}

	public virtual void hitByProjectile(Projectile obj) {
		// Once health reaches zero, later hits are ignored, so destroyed runs once even though the
		// object lives another 0.1 s. Example: 16 health and damage 5 leave 11, then 6, then 1,
		// then -4, which destroys it.
		if(health > 0) {
			health -= obj.damage;
			if(health <= 0) {

				destroyed();
			} else {
				if(hitAudio.Length > 0) {
					AudioManager.manager.playSfx(hitAudio[Random.Range(0,hitAudio.Length)],transform.position);
				}
			}
		}
	}

	public virtual void destroyed() {

		// Only missions of type Destroy receive the kill, which is how DestroyMission counts its
		// targets.
		if(Main.instance.gameHandler.activeMission != null) {
			if(Main.instance.gameHandler.activeMission.gameMode == MissionObject.MissionType.Destroy) {
				Main.instance.gameHandler.activeMission.collectObjective(gameObject);
			}
		}
		if(destroyAudio.Length > 0) {
			AudioManager.manager.playSfx(destroyAudio[Random.Range(0,destroyAudio.Length)],transform.position);
		}
		if(showOnDestroy != null) {
			showOnDestroy.SetActive(true);
		}

		Destroy(gameObject,0.1f);
	}


	public void initLock() {
		if(lockObject == null) {
			return;
		}
		lockObject.gameObject.SetActive(true);
		lockObject.setLockActive();

	}

	public void endLock() {
		if(lockObject == null) {
			return;
		}
		lockObject.setLockDeactivate();
		// Important targets keep their marker visible after the lock ends, and only the lock state
		// is cleared.
		if(!importantTarget) {	
			lockObject.gameObject.SetActive(false);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
