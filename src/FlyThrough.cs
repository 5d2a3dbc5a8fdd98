/*
 * Scripts an intro fly-through. init attaches the main camera to the cam transform and makes the
 * player aircraft kinematic. It then places the aircraft at initPos facing climbPos. Update moves
 * the aircraft along that line at speed, then turns it toward climbPos's rotation and keeps flying
 * forward, with a brief camera shake at the handover.
 */
using UnityEngine;

public class FlyThrough : MonoBehaviour {

	public Transform initPos;
	public Transform climbPos;
	public Transform cam;
	public GameObject customObjects;

	public float speed = 90;
 
	Quaternion targetRot;
	bool activated;
	float distanceTimerMax;
	float distanceTimer;
	[Range(0,1)]
	public float shakeMagnitude = 1;
	float shakeTimer;
	Vector3 camAnchor;

	// Use this for initialization
	void Start () {
		// The shake aims the camera at jittered points around this spot, one unit ahead of the
		// camera as placed at Start.
		camAnchor = cam.position + cam.forward;
		
		if(customObjects != null) {
			customObjects.SetActive(false);
		}
	}

	void OnDrawGizmos() {
		if(initPos != null && climbPos != null) {
			Gizmos.DrawLine(initPos.position,climbPos.position);
			Gizmos.DrawLine(climbPos.position,climbPos.position + climbPos.forward * 50);
		}
		if(cam != null) {
			Gizmos.DrawSphere(cam.position,0.3f);
			Gizmos.DrawLine(cam.position,cam.position + cam.forward * 50);
		}
	}

	public void init() {
		distanceTimer = 0;
		shakeTimer = 1.1f;
		if(customObjects != null) {
			customObjects.SetActive(true);
		}
		Main.instance.cam.transform.SetParent(cam);
		Main.instance.cam.transform.localPosition = Vector3.zero;
		Main.instance.cam.transform.localRotation = Quaternion.identity;
		Aircraft.activeAircraft.rigidbody.isKinematic = true;
		// Without both points, activated stays false and Update never moves the aircraft.
		if(initPos != null && climbPos != null) {
			activated = true;
			// Time the straight leg takes. Example: 900 units at speed 90 gives 10 s.
			distanceTimerMax = (initPos.position - climbPos.position).magnitude / speed;
			Aircraft.activeAircraft.transform.position = initPos.transform.position;
			Aircraft.activeAircraft.transform.LookAt(climbPos.position);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		if(activated) {
			distanceTimer += Time.deltaTime;
			if(distanceTimer >= distanceTimerMax) {

				// shakeTimer starts at 1.1 in init, so the jitter lasts about 1.1 s after the
				// straight leg ends.
				if(shakeTimer > 0) {
					cam.LookAt(camAnchor + Random.insideUnitSphere * 0.015f);
					shakeTimer -= Time.deltaTime;
				}
				// Turns at up to 180 degrees per second toward climbPos's orientation while moving
				// along the current forward direction.
				Aircraft.activeAircraft.transform.rotation = Quaternion.RotateTowards(Aircraft.activeAircraft.transform.rotation,climbPos.rotation,180f * Time.deltaTime);
				Aircraft.activeAircraft.transform.position = Aircraft.activeAircraft.transform.position + Aircraft.activeAircraft.transform.forward * Time.deltaTime * speed;
			} else {
				Aircraft.activeAircraft.transform.position = Vector3.Lerp(initPos.position,climbPos.position,distanceTimer / distanceTimerMax);		
			}
		}
	}
}
