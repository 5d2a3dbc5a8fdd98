/*
 * Drives the throttle slider, speed needle and altimeter. The slider value scales the fill bar.
 * The needle turns with the active aircraft's speed as a fraction of speedoTopSpeed, and altitude
 * shows as five digits.
 */
using UnityEngine;

public class SpeedControl : MonoBehaviour {
    private tk2dUIScrollbar scrollBar;
    public GameObject slider;
    public tk2dTextMesh altiText;
    public Transform
        speedArrow,
        speedFill;

    public float
        value,
        speedoTopSpeed;

    private Vector3 arrowEuler = Vector3.zero;

	// Use this for initialization
	void Start () {
	    
	}

    void Awake() {
        scrollBar = GetComponent<tk2dUIScrollbar>();
    }

    public void setValue(float num) {
        value = num;

        scrollBar.Value = value;
        speedFill.transform.localScale = new Vector3(value, 1, 1);
    }

	// Update is called once per frame
	void Update () {
        value = scrollBar.Value;
        speedFill.transform.localScale = new Vector3(value, 1, 1);

        float _v = Mathf.Clamp01(Aircraft.activeAircraft.rigidbody.velocity.magnitude / speedoTopSpeed);

        // Full speed turns the needle to -315 degrees and half speed to about -157.5, plus jitter
        // of up to 2 degrees that grows with speed.
        arrowEuler.z = _v * -315 + Random.value * _v * 2;
        if(Aircraft.activeAircraft.engineFail) {
            arrowEuler.z += Random.Range(-2, 2);
        }
        speedArrow.rotation = Quaternion.Euler(arrowEuler);

        // Prefixing zeros and keeping the last five characters zero-fills the height, so 42 shows
        // as 00042.
        string s = "00000" + (int)Aircraft.activeAircraft.groundHeight;
        altiText.text = s.Substring(s.Length - 5, 5);
    }
}
