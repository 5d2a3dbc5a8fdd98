/*
 * Marks a checkpoint and hands over to the next one. When triggered, it removes its radar marker,
 * hides the optional hideObject and shows nextObject, then deactivates itself. A non-empty
 * radioTrigger is shown as radio text with an argument of 8.
 */
using UnityEngine;

public class CheckPointActivate : GuideHandler {

	[SerializeField] GameObject hideObject;
	[SerializeField] string radioTrigger;
	public GameObject nextObject;

	private RadarObject radar;
	public bool addRadarObject = true;

	// Use this for initialization
	void Start () {
		if(addRadarObject) {
			radar = Main.instance.controls.addRadarObject(transform, RadarObject.radarIcon.PointGreen);
			radar.important = true;
		}
		init();
	}

	public override void triggered() {

		if(addRadarObject) {
			// Clearing the flag as well as destroying the marker keeps a second trigger from
			// destroying the same radar marker again.
			Destroy(radar.gameObject);
			addRadarObject = false;
		}
		if(hideObject == null) {
		} else {
			hideObject.SetActive(false);
		}
		nextObject.SetActive(true);
		gameObject.SetActive(false);
		if(radioTrigger.Length > 0) {
			Main.instance.controls.updateRadioText(radioTrigger,8); 
		}
		base.triggered();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
