/*
 * Autopilot for an aircraft that is not under player control. init records the current position as
 * a center and keeps the current speed. Each unpaused Update then moves the object in a straight
 * line at that speed. Within 200 units above ground it tilts the model up and climbs straight up.
 * Otherwise it levels the model and, beyond 3800 units horizontally from the center, turns back
 * toward it. An aircraft that is on the ground at init stays parked.
 */
using UnityEngine;

public class AutoAircraftControl : MonoBehaviour {

    Vector3 center;
    float speed;
    public Aircraft aircraft;
    Quaternion lookUp;
    bool parked;

    void Awake()
    {
        aircraft = GetComponent<Aircraft>();
        lookUp = Quaternion.LookRotation(Vector3.up);
    }
    
    public void init()
    {
        center = transform.position;

        speed = aircraft.speed;

        enabled = true;

        parked = aircraft.onGround;
    }

	void Update () {

        if (Main.instance.gameHandler.isPaused == true)
            return;

        if (parked == true)
            return;

        //fix rigidbody so that it won't fall!
        if (aircraft.rigidbody.isKinematic == false)
        {
            aircraft.rigidbody.angularVelocity = Vector3.zero;
            aircraft.rigidbody.isKinematic = true;
        }

        bool forceUp = false;
        RaycastHit hit;
        if (Physics.Raycast(aircraft.landingGear.position, Vector3.down, out hit, float.MaxValue))
        {
            // The ray goes straight down from the landing gear, e.g. gear at 350 and a ground hit
            // at 200 give 150, which is under 200 and forces a climb.
            float groundHeight = aircraft.landingGear.position.y - hit.point.y;

            if(groundHeight < 200)
            {
                forceUp = true;
            }
        }

        Vector3 aircraftLookDir;

        //move aircraft vertically if land ahead
        if (forceUp == true)
        {
            aircraftLookDir = Vector3.up;

            aircraft.model.localRotation = Quaternion.RotateTowards(aircraft.model.localRotation, lookUp, Time.deltaTime * 90.0f);
        }
        else
        {
            //reset view
            aircraft.model.localRotation = Quaternion.RotateTowards(aircraft.model.localRotation, Quaternion.identity, Time.deltaTime * 10.0f);

            //check if aircraft is near the center
            Vector3 center2D = center - transform.position;
            center2D.y = 0;
            // Beyond 3800 units the root turns toward the center at 30 degrees per second; inside
            // that distance it keeps its heading.
            if (center2D.magnitude >= 3800)
            {
                Quaternion centerDir = Quaternion.LookRotation(center2D);
                aircraft.transform.rotation = Quaternion.RotateTowards(aircraft.transform.rotation, centerDir, Time.deltaTime*30.0f);
            }

            aircraftLookDir = aircraft.model.forward;
        }


        // Movement follows model.forward rather than the root, so the model's tilt toward level
        // also sets the flight direction.
        transform.position = transform.position + (aircraftLookDir * speed) * Time.deltaTime;
    }
}
