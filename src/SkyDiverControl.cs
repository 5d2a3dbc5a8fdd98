/*
 * Controls the aircraft as a falling skydiver and, after deployParachute, as a parachute descent.
 * init starts the dive at the steepest angle, hides the speed slider and puts the camera on
 * camLookTarget. Update points that target at lookTarget for 1.5 seconds, blends it back to
 * straight ahead, then keeps the camera locked with a slight roll sway. Under the parachute the
 * view turns toward parachuteLook, then eases back. Vertical speed is forced from an upward boost
 * down to a fall of 12, and landing stops all motion.
 */
using UnityEngine;

public class SkyDiverControl : AircraftControl {

    float sway;
    public Transform lookTarget;
    public Transform parachuteLook;
    public GameObject parachute;
    public bool isParachute;
    /// <summary>
    /// initLook is first the direction toward parachuteLook, then the rotation reached when the
    /// look-at phase ends.
    /// </summary>
    Quaternion initLook;

    /// <summary>
    /// The two timers run in order: the camera first holds on a look target, then lookFront counts
    /// down while the view blends back forward.
    /// </summary>
    float lookAtAircraftTimer;
    float lookFront;
    /// <summary>
    /// Vertical speed forced each frame under the parachute.
    /// </summary>
    float boostUp;


    void Start () {
	
	}

    public override void init()
    {
        base.init();

        isParachute = false;
        aircraft.wheelIsDown = false;
        aircraft.speed = 5;
        aircraft.speedMultiplier = 1.0f;
        aircraft.verticalAngle = aircraft.downAngleMax;

        Main.instance.controls.speedControl.slider.gameObject.SetActive(false);
        Main.instance.cam.transform.SetParent(aircraft.camLookTarget);
        Main.instance.cam.transform.localPosition = Vector3.zero;
        Main.instance.cam.transform.localRotation = Quaternion.identity;

        parachute.SetActive(false);

        lookAtAircraftTimer = 1.5f;
        lookFront = 1;
    }

    public void deployParachute()
    {
        aircraft.wheelIsDown = true;
        aircraft.speedMultiplier = 0.13f;
        isParachute = true;
        parachute.SetActive(true);
        // e.g. falling at 50 gives an upward 20, which drops by 2 per second toward -12, so the
        // rise lasts 10 seconds.
        boostUp = rigidbody.velocity.magnitude * 0.4f;

        lookAtAircraftTimer = 1;
        lookFront = 0.5f;

        //initLook
        initLook = Quaternion.LookRotation(parachuteLook.localPosition - aircraft.camLookTarget.localPosition);

        Main.instance.controls.speedControl.setValue(0);

        aircraft.recoverTime = 4.0f;
    }

    void FixedUpdate()
    {
    }

    void Update()
    {
        if (isParachute == true)
        {
            if (aircraft.onGround == true)
            {
                // Velocity, speed and angle are zeroed every frame after landing, so the diver
                // stays in place.
                rigidbody.velocity = Vector3.zero;
                aircraft.speedMultiplier = 0;
                aircraft.verticalAngle = 0;
                aircraft.speed = 0;
                Main.instance.controls.speedControl.setValue(0);
            }
            else
            {
                Main.instance.cam.lockCameraToAircraft();

                // Roll of up to 3 degrees, driven by sway.
                Main.instance.cam.transform.localRotation = Quaternion.Euler(Vector3.forward * (Mathf.Sin(sway) * 3));

                if (lookAtAircraftTimer <= 0)
                {
                    if (lookFront <= 0)
                    {

                    }
                    else
                    {
                        lookFront -= Time.deltaTime;
                        // lookFront starts at 0.5 here, so dividing by 0.5 blends fully from
                        // initLook to straight ahead over half a second.
                        aircraft.camLookTarget.localRotation = Quaternion.Lerp(Quaternion.identity, initLook, lookFront / 0.5f);
                    }
                }
                else
                {
                    // Turns toward the parachute view at 180 degrees per second for one second,
                    // then keeps the rotation reached as the start of the blend.
                    aircraft.camLookTarget.localRotation = Quaternion.RotateTowards(aircraft.camLookTarget.localRotation, initLook, Time.deltaTime * 180);
                    lookAtAircraftTimer -= Time.deltaTime;
                    if (lookAtAircraftTimer <= 0)
                    {
                        initLook = aircraft.camLookTarget.localRotation;
                    }
                }
               
                Main.instance.controls.speedControl.setValue(aircraft.verticalAngle / aircraft.downAngleMax);

                Vector3 vel = rigidbody.velocity;

                // Only the vertical part is overridden; the horizontal velocity is kept.
                vel.y = boostUp;

                rigidbody.velocity = vel;

                // Wobbles the canopy by up to half a degree around a fixed tilt each frame.
                parachute.transform.localRotation = Quaternion.Euler(new Vector3(-6 + (Random.value - 0.5f), 48, 6 + (Random.value - 0.5f)));

                boostUp = Mathf.MoveTowards(boostUp, -12, Time.deltaTime * 2);
            }
        }
        else
        {
            if (lookFront <= 0)
            {
                // After the look blend, the dive angle is kept at 5 or more, with the slider
                // showing it as a share of downAngleMax.
                aircraft.verticalAngle = Mathf.Max(aircraft.verticalAngle, 5);
                Main.instance.controls.speedControl.setValue(aircraft.verticalAngle / aircraft.downAngleMax);

                Main.instance.cam.lockCameraToAircraft();

                Main.instance.cam.transform.localRotation = Quaternion.Euler(Vector3.forward * (Mathf.Sin(sway) * 3));
            }
            else
            {
                if (lookAtAircraftTimer <= 0)
                {
                    if (lookFront <= 0)
                    {
                        aircraft.camLookTarget.localRotation = Quaternion.identity;
                    }
                    else
                    {
                        lookFront -= Time.deltaTime;
                        // Here lookFront starts at 1, so the blend back to straight ahead takes
                        // one second.
                        aircraft.camLookTarget.localRotation = Quaternion.Lerp(Quaternion.identity, initLook, lookFront);
                    }
                }
                else
                {
                    aircraft.camLookTarget.LookAt(lookTarget);
                    lookAtAircraftTimer -= Time.deltaTime;
                    if (lookAtAircraftTimer <= 0)
                    {
                        // Speed drops to half of minAirSpeed when the look-at phase ends.
                        aircraft.speed = aircraft.minAirSpeed / 2;
                        initLook = aircraft.camLookTarget.localRotation;
                    }
                }
            }
        }

        // sway grows by 0.02 per frame plus 7 times the slider value per second, so the roll rocks
        // faster at higher slider values.
        sway += 0.02f + Main.instance.controls.speedControl.value * 7 * Time.deltaTime;
    }
}
