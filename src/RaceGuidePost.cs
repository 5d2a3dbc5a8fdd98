/*
 * Race checkpoint variant that, with rayGround set, drops itself so its anchor rests on the ground
 * below.
 */
using UnityEngine;

public class RaceGuidePost : RaceGuide {
	[SerializeField]
	private Transform anchor;

	void Start() {
		if (nextGuide==null) {
			radarObject.spriteID = RadarObject.radarIcon.Race;
			radarObject.updateSprite();
		}
		RaycastHit hit;
		if (rayGround && Physics.Raycast(transform.position,Vector3.down, out hit)) {
			// E.g. an anchor at local Y -2 with scale 8 puts the origin 16 above the hit point.
			transform.position = hit.point - Vector3.Scale(anchor.localPosition,transform.lossyScale);
		}
		display.SetActive(needPass || appearAtStart);
	}

	void Awake() {
		radarObject=Main.instance.controls.addRadarObject(display.transform, RadarObject.radarIcon.pointGrey);
	}
	

}
