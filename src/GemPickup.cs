/*
 * Spins a gem at 30 degrees per second and shows it on the radar as important. The first trigger
 * overlap reports the collection, plays a sound and destroys the gem.
 */
using UnityEngine;

public class GemPickup : MonoBehaviour {
	bool valid = true;
	float sinGlow = 0;
	
	void Start(){
		RadarObject r = Main.instance.controls.addRadarObject(transform , RadarObject.radarIcon.Gem);
		r.important = true;
	}
	
	void OnTriggerEnter(){
		if(valid){

			Main.instance.gameHandler.gemCollected();
			AudioManager.manager.playSfx2D( AudioManager.manager.boxPickupClip );

			Destroy(gameObject);
			
			valid = false;
		}
	}
	
	void Update(){
		transform.Rotate(Vector3.up * 30 * Time.deltaTime);
	}
}
