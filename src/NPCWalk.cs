/*
 * Moves the object around a horizontal circle of the given radius, centred on where it started.
 * The angle advances by speed radians per second, and the object turns to face each new point
 * before moving to it.
 */
using UnityEngine;

public class NPCWalk : MonoBehaviour {

    [SerializeField]
    private float
        radius = 40,
        speed = 0.5f;

    private float angle;

    private Vector3 center;

	// Use this for initialization
	void Start () {
        center = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 _pos = center;

        _pos.x += Mathf.Sin(angle) * radius;
        _pos.z += Mathf.Cos(angle) * radius;

        angle += speed * Time.deltaTime;
        transform.LookAt(_pos);
        transform.position = _pos;
	}
}
