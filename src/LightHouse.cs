/*
 * Turns the light on while the sun's timeOfTheDay is between 0.63 and 0.95, toggling the object
 * only when that state changes. While on and visible, the light rotates at 30 degrees per second.
 */
using UnityEngine;

public class LightHouse : MonoBehaviour {
	public Transform light;
	public Renderer renderer;

	bool lightOn = false;
	
	// Use this for initialization
	void Start () {
		light.gameObject.SetActive( lightOn );
	}
	
	// Update is called once per frame
	void Update () {
		if(lightOn && renderer.isVisible){
			light.Rotate( Vector3.up * 30 * Time.deltaTime );
		}
		
		bool checkTime = Main.instance.sun.timeOfTheDay >= 0.63f && Main.instance.sun.timeOfTheDay <= 0.95f;
		
		if(checkTime != lightOn){
			lightOn = checkTime;
			light.gameObject.SetActive( lightOn );
		}
	}
}
