/*
 * Places a sound source near the camera while the active aircraft flies low, and raises its pitch
 * with camera speed. Between minHeight and limitHeight the source sits at the camera, pushed out
 * along angle by up to distanceRange. The push grows as the aircraft nears minHeight. Outside that
 * band the source stays where it last was. Volume follows the effects master volume every frame.
 */
using UnityEngine;

public class DynamicAudio : MonoBehaviour {

    [SerializeField]
    AudioSource audio;

    public float addedPitch;


    public float minHeight;
    public float maxHeight;

    public float limitHeight;

    public float distanceMax;
    public float distanceMin;

    public float angle = 0;

    float sin;
    float cos;

    float heightRange;
    float distanceRange;

    Vector3 prevCamPos;

	void Start () {

        // angle is used in radians, as Mathf.Sin and Mathf.Cos expect.
        sin = Mathf.Sin(angle);
        cos = Mathf.Cos(angle);

        heightRange = Mathf.Abs(maxHeight - minHeight);
        distanceRange = Mathf.Abs(distanceMax - distanceMin);

        prevCamPos = Main.instance.cam.transform.position;
	}
	
	void Update () 
    {
        Vector3 cam = Main.instance.cam.transform.position;
        if (Aircraft.activeAircraft.groundHeight >= minHeight && Aircraft.activeAircraft.groundHeight <= limitHeight)
        {
            // amnt is 1 at minHeight and falls to 0 at maxHeight.
            float amnt = 1.0f - Mathf.Clamp01((Aircraft.activeAircraft.groundHeight - minHeight) / heightRange);

            Vector3 camDelta = (cam - prevCamPos);
            // addedPitch 2 and a camera move of 5 units in one frame give 1 + 0.5 = 1.5; the extra
            // pitch is capped at 1.
            audio.pitch = 1.0f + Mathf.Clamp01(addedPitch * camDelta.magnitude / 20.0f);
            cam.x += cos * distanceRange * amnt;
            cam.z += sin * distanceRange * amnt;

            transform.position = cam;
        }
        else
        {

        }


        audio.volume = AudioManager.manager.sfxMasterVol;
        prevCamPos = Main.instance.cam.transform.position;
	}
}
