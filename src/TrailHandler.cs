/*
 * Fades the trail in with speed. Above minLimit of top air speed, the excess over that point,
 * divided by top speed times boostPower, gives a target from 0 to 1. value follows that target at
 * 1 per second and scales trail time up to 0.2 and end width up to 0.3.
 */
using UnityEngine;

public class TrailHandler : MonoBehaviour {

    public Aircraft aircraft;
    TrailRenderer trail;

    public float minLimit = 0.6f;
    float minLimitValue;
    float maxLimitValue;
    float value;

	void Start () {
        trail = GetComponent<TrailRenderer>();
        trail.time = 0;

        value = 0;

        minLimitValue = aircraft.topAirSpeed * minLimit;
        maxLimitValue = aircraft.topAirSpeed * aircraft.boostPower;
	}
	
	void Update () {
        float target = 0;

        if(aircraft.rigidbody.velocity.magnitude > minLimitValue)
        {
            // e.g. top speed 100, minLimit 0.6, boostPower 2 and speed 120 give (120 − 60) / 200 =
            // 0.3.
            target = (aircraft.rigidbody.velocity.magnitude - minLimitValue) / maxLimitValue;
            if (target >= 1)
                target = 1;
        }

        value = Mathf.MoveTowards(value, target, Time.deltaTime);

        trail.time = 0.2f * value;
        trail.endWidth = 0.3f * value;
	}
}
