using UnityEngine;

public class NPCWalk : MonoBehaviour {

    [SerializeField]
    private float
        radius = 40,
        speed = 0.5f;

    private float sin;

    private Vector3 center;

	// Use this for initialization
	void Start () {
        center = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 _pos = center;

        _pos.x += Mathf.Sin(sin) * radius;
        _pos.z += Mathf.Cos(sin) * radius;

        sin += speed * Time.deltaTime;
        transform.LookAt(_pos);
        transform.position = _pos;
	}
}
