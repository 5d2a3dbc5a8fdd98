/*
 * Turns a shooting star to face the camera horizontally. It then falls at 30 to 149 units per
 * second, drifts along its starting right axis at 5 up to its fall speed, and spins about its
 * forward axis. It is destroyed once its local height reaches -60.
 */
using UnityEngine;

public class ShootingStarScript : MonoBehaviour {
    float vertSpeed;
    Vector3 horiSpeed;


	void Start () {
        vertSpeed = Random.Range(30,150) ;
        horiSpeed =  transform.right * Random.Range(5,vertSpeed);

        Vector3 camPos = Main.instance.cam.transform.position;
        camPos.y = transform.position.y;

        transform.LookAt(camPos);
    }
	
	void Update () {
        Vector3 newPos = transform.localPosition + horiSpeed * Time.deltaTime;
        newPos.y -= vertSpeed * Time.deltaTime;
        transform.localPosition = newPos;
        transform.Rotate(Vector3.forward * Time.deltaTime * 120);

        if (newPos.y <= -60) {
            Destroy(gameObject);
        }
	}
}
