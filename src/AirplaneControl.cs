/*
 * Drives the player-flown aircraft and its camera shake. init takes the object back from the
 * autopilot, turns physics on and attaches the camera to the aircraft. A shake request stores
 * random yaw and pitch offsets. FixedUpdate flips their sign every physics step, and LateUpdate
 * adds them to the camera after it has followed the aircraft. Once shakeDuration runs out,
 * FixedUpdate clears the blocking magnitude and lets the offsets die away.
 */
using UnityEngine;

public class AirplaneControl : AircraftControl {

    /// <summary>
    /// shakeX and shakeY are Euler degrees added to the camera; currentMagnitude keeps a weaker
    /// shake from replacing a stronger one until shakeDuration has run out.
    /// </summary>
    float shakeX, shakeY, shakeDuration , currentMagnitude;

    void Start () {
    
    }
	
    public override void init()
    {
        base.init();

        // AutoAircraftControl makes the body kinematic, so it is made physical again here before
        // the aircraft is re-enabled.
        GetComponent<AutoAircraftControl>().enabled = false;
        rigidbody.isKinematic = false;
        aircraft.enabled = true;
        enabled = true;
        // reactivate original camera control
        Main.instance.controls.speedControl.slider.gameObject.SetActive(true);
        Main.instance.cam.transform.SetParent(aircraft.transform);
        Main.instance.cam.transform.position = aircraft.camPosTarget.position;
        Main.instance.cam.transform.LookAt(aircraft.camLookTarget.position);
    }

    public override void suppressShake()
    {
        shakeX = shakeY = shakeDuration = 0;
        base.suppressShake();
    }

    public override void shakeCam(float magnitude, float duration)
    {
        if(magnitude > currentMagnitude)
        {
            shakeX = (Random.value - 0.5f) * magnitude;
            shakeY = (Random.value - 0.5f) * magnitude;
            shakeDuration = duration;
            currentMagnitude = magnitude;
        }
        base.shakeCam(magnitude, duration);
    }

    public override void boosterActivated()
    {
        shakeCam(0.3f, 0);
        base.boosterActivated();
    }

    public override void hit(Projectile projectile)
    {
        // A hit sets offsets within ±4 degrees but leaves duration and magnitude alone, so the
        // offsets start dying away at once when no timed shake is running.
        shakeX = (Random.value - 0.5f) * 8;
        shakeY = (Random.value - 0.5f) * 8;
        base.hit(projectile);
    }

    public override void disabled()
    {
        // The autopilot records the current position as the center it circles and takes over
        // movement.
        GetComponent<AutoAircraftControl>().init();
        enabled = false;
        base.disabled();
    }

    void FixedUpdate()
    {
        if (shakeDuration <= 0)
        {
            currentMagnitude = 0;
            // Negating and scaling by 0.9 gives a back-and-forth swing that shrinks each step,
            // e.g. 2, -1.8, 1.62, -1.458.
            shakeX *= -0.9f;
            shakeY *= -0.9f;
        }
        else
        {
            shakeX *= -1;
            shakeY *= -1;
        }
    }

    /// <summary>
    /// Shake angles go on after updateFollowAndLook so that the follow step does not overwrite
    /// them; horizontalSpeed is also subtracted from the yaw.
    /// </summary>
    void LateUpdate () {

        if (Main.instance.gameHandler.isPaused == true)
            return;
        //update shake
        shakeDuration -= Time.deltaTime;

        //update camera
        Main.instance.cam.updateFollowAndLook();

        //shake camera on its view only
        Main.instance.cam.transform.Rotate(new Vector3(shakeY, shakeX - aircraft.horizontalSpeed));
        
	}
}
