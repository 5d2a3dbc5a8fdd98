/*
 * Orbits a pickup on a random horizontal circle around its spawn point, with a vertical bob,
 * moving only while visible. Any trigger overlap pays the reward, plays a sound, spawns an
 * explosion and destroys the pickup.
 */
using UnityEngine;

public class CubePickUp : MonoBehaviour {
	Vector3 anchor;
	float distance;
	float upDistance;

	float sinTurn;
	float sinUp;
	float turnSpeed;

	ExplodeObjectTrigger explodeTrigger;
	public int reward = 10;
	bool valid = true;

	void Start(){
		anchor = transform.position; 
		distance = Random.Range (150, 650);
		upDistance = Random.Range (30, 100);

		sinTurn = Random.value;
		sinUp = Random.value;
		// The turn rate falls between 0.02 and 0.05 radians per second, so one lap takes roughly
		// two to five minutes.
		turnSpeed = Random.value * 0.03f + 0.02f;

		explodeTrigger = GetComponent<ExplodeObjectTrigger> ();
	}

	void OnTriggerEnter(){
		if (valid) {

			Main.instance.controls.addCoin (reward);

			AudioManager.manager.playSfx2D (AudioManager.manager.boxPickupClip);

			Main.instance.createExplodeObject (explodeTrigger, transform.parent);

			Destroy (gameObject, 0.1f);
			// Blocks a second payout from overlaps during the 0.1 second delay before destruction.
			valid = false;

		}
	}

	void Update(){
		if (renderer.isVisible) {

			sinTurn += Time.deltaTime * turnSpeed;
			sinUp += Time.deltaTime * 0.35f;

			Vector3 targetPosition = anchor + 
				new Vector3 (Mathf.Sin (sinTurn) * distance, 
				             Mathf.Sin (sinUp) * upDistance, 
				             Mathf.Cos (sinTurn) * distance);

			Vector3 back = (transform.position - targetPosition);
			back.y = 0;
			transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.LookRotation (back), Time.deltaTime * 2);

			transform.position = targetPosition;

		}
	}
}
