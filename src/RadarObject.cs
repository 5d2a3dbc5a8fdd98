using UnityEngine;

// A target's blip on the radar: it sits under GameControl.radarAnchor at the target's offset from
// the active aircraft, turned so the aircraft's heading points up, and removes itself when the
// target is gone.
public class RadarObject : MonoBehaviour {

	// The icon's value is the sprite id shown, so the radar's sprite collection lists the icons in
	// this order.
	public enum radarIcon {
		Airport,
		EnemyAircraft,
		pointGrey,
		PointGreen,
		Race,
		Gem
	}

	public Transform target;
	public radarIcon spriteID;
	public bool important;

	public tk2dSprite icon;
	// Child object holding the icon; it is hidden instead of this object so Update keeps running.
	public GameObject display;

	// World distance on the ground plane that reaches the radar's rim.
	public float radarRange = 3000f;
	// Radius of the radar in the anchor's local units.
	public float radarRadius = 0.5f;

	private Vector3 blipScale = Vector3.one;

	void Awake () {
		// Read before any parenting changes the local scale.
		blipScale = transform.localScale;
		if(display == null && icon != null && icon.gameObject != gameObject){
			display = icon.gameObject;
		}
	}

	void Start () {
		// addRadarObject has put the blip on the radar anchor, keeping its world pose.
		transform.localRotation = Quaternion.identity;
		transform.localScale = blipScale;
		updateSprite();
		updatePosition();
	}

	public void updateSprite(){
		if(icon != null){
			icon.SetSprite((int)spriteID);
		}
	}

	void LateUpdate () {
		// Unity's == null is also true for a destroyed target.
		if(target == null){
			Destroy(gameObject);
			return;
		}
		updatePosition();
	}

	void updatePosition(){
		if(target == null || Aircraft.activeAircraft == null){
			showDisplay(false);
			return;
		}

		Transform plane = Aircraft.activeAircraft.transform;
		Vector3 offset = target.position - plane.position;

		// Heading is the yaw of the aircraft's nose on the ground plane.
		Vector3 forward = plane.forward;
		float heading = Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg;

		// Turned back by the heading, x is to the aircraft's right and z ahead of it.
		Vector3 local = Quaternion.Euler(0, -heading, 0) * new Vector3(offset.x, 0, offset.z);
		Vector2 blip = new Vector2(local.x, local.z);
		float distance = blip.magnitude;

		if(distance > radarRange){
			if(!important){
				showDisplay(false);
				return;
			}
			// Important blips stay on the rim in the target's direction.
			blip = blip / distance * radarRadius;
		}else{
			blip = blip * (radarRadius / radarRange);
		}

		transform.localPosition = new Vector3(blip.x, blip.y, 0);
		showDisplay(true);
	}

	void showDisplay(bool show){
		if(display != null && display.activeSelf != show){
			display.SetActive(show);
		}
	}
}
