using UnityEngine;

/// <summary>
/// Turns around the vertical axis to face the camera, but only within range.
/// </summary>
public class Billboard : MonoBehaviour {
	public float range = 1000;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		Vector3 diff = Main.instance.cam.transform.position - transform.position;
		if(diff.magnitude < range) {
			// Flattening the offset keeps the billboard upright and never tilts it.
			diff.y = 0;
			transform.rotation = Quaternion.LookRotation(diff);
		}
	}
}
