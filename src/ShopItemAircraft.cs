/*
 * Builds a hangar display copy of a shop aircraft and, when not in low quality, a copy of its
 * model mirrored below y=0. Awake creates and places the display so its landing gear sits on the
 * anchor. Start creates the mirror and reads the saved unlock flag. Update keeps the mirror
 * matched to the display model every frame.
 */
using UnityEngine;

public class ShopItemAircraft : ShopItem {
    public Aircraft aircraft;
    public Aircraft display;
    public Transform anchor;
    public Transform shadow;

    public float
        cameraDistance = 15,
        cameraClamp = -85;

    void Awake() {
        
        display = Instantiate(aircraft) as Aircraft;
        // Offsetting by the negated landing-gear position puts the gear at the anchor, plus 0.25
        // units of clearance.
        Vector3 _lg = -display.landingGear.localPosition;
        _lg.y += 0.25f;
        display.transform.localPosition = _lg;

        Vector3 _rt = Quaternion.Inverse(display.landingGear.localRotation).eulerAngles;
        _rt.y = 0;
        display.transform.localRotation = Quaternion.Euler(_rt);

        display.transform.SetParent(anchor, false);

        // Flight logic and controls are turned off, so the copy only rests under gravity.
        display.enabled = false;
        display.hangarMode = true;
        display.GetComponent<Rigidbody>().useGravity = true;
        display.GetComponent<AircraftControl>().enabled = false;
        JetFlame[] _jf = display.subModel.GetComponentsInChildren<JetFlame>();
        foreach(JetFlame j in _jf) {
            Destroy(j.gameObject);
        }
    }

    // Use this for initialization
    void Start() {
        if(!GameData.lowQuality) {
            shadow = Instantiate(display.subModel) as Transform;
            shadow.SetParent(anchor);
            // The negative y scale flips the copy upside down to form the mirror image.
            shadow.localScale = new Vector3(1, -1, 1);
            Collider[] _c = shadow.GetComponents<Collider>();
            for(int i = 0; i < _c.Length; i++) {
                Destroy(_c[i]);
            }
            _c = shadow.GetComponentsInChildren<Collider>();
            for(int i = 0; i < _c.Length; i++) {
                Destroy(_c[i]);
            }
            JetFlame[] _jf = shadow.GetComponentsInChildren<JetFlame>();
            foreach(JetFlame j in _jf) {
                Destroy(j.gameObject);
            }
        }
        if(!unlocked) {
            if(PlayerPrefs.GetInt(itemID) == 1) {
                unlocked = true;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
        if(GameData.lowQuality) {
            return;
        }
        Vector3 _pos = display.subModel.transform.position;
        // Mirroring across the y=0 plane: y is negated for position. Negating the quaternion's y
        // and w matches negating x and z, which reflects the rotation.
        _pos.y = -_pos.y;
        shadow.position = _pos;

        Quaternion _rot = display.subModel.rotation;
        _rot.y *= -1;
        _rot.w *= -1;
        shadow.rotation = _rot;
	}
}
