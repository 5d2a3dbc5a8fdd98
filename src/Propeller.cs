/*
 * Spins a propeller about its forward axis each unpaused frame. autoTurn gives a fixed 1500
 * degrees per second. On a controllable, enabled plane the spin scales with speed, from 0 to 700
 * on the ground and from 700 to 2200 in the air at top air speed. A controllable but disabled
 * plane stays still. An uncontrollable plane spins at 1500 in the air and stays still on the
 * ground.
 */
using UnityEngine;

public class Propeller : MonoBehaviour {

    public Aircraft plane;
    public bool autoTurn;

    float airRotSpeed = 1500;
    float airBaseRotSpeed = 700;
    float groundRotSpeed = 700;

	void Start () {
	
	}
	
    void Update()
    {
        if (Main.instance.gameHandler.isPaused == true)
            return;

        if (autoTurn == true)
        {
            transform.Rotate(Vector3.forward * airRotSpeed * Time.deltaTime);
        }
        else if (plane.enableControl == true)
        {
            if (plane.enabled == true)
            {
                if (plane.onGround == true)
                {
                    transform.Rotate(Vector3.forward * (plane.speed / plane.topGroundSpeed * groundRotSpeed) * Time.deltaTime);
                }
                else
                {
                    transform.Rotate(Vector3.forward * (airBaseRotSpeed + plane.speed / plane.topAirSpeed * airRotSpeed) * Time.deltaTime);
                }
            }
        }
        else if (plane.onGround == false)
        {
            transform.Rotate(Vector3.forward * airRotSpeed * Time.deltaTime);
        }
    }
}
