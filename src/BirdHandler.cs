/*
 * Periodically moves a particle emitter ahead of the active aircraft and bursts nine particles
 * there. The delay field counts down each frame, so the first burst comes after about 10 seconds
 * and later ones every 15 to 30 seconds.
 */
using UnityEngine;

public class BirdHandler : MonoBehaviour {

    private ParticleSystem particle;

    private float delay = 10;

	// Use this for initialization
	void Start () {
        particle = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        if(delay < 0) {
            float _distance = Random.Range(600, 1000);
            Vector3 _pos = Aircraft.activeAircraft.transform.position + Aircraft.activeAircraft.transform.forward * _distance;
            // Height is never below 1000, so an aircraft at y=300 still gets the flock at y=1000.
            _pos.y = Mathf.Max(1000, Aircraft.activeAircraft.transform.position.y + Random.Range(-50, 50));
            transform.position = _pos;

            Vector3 _fwd = Random.insideUnitSphere;
            _fwd.y = 0;
            transform.rotation = Quaternion.LookRotation(_fwd);
            particle.Emit(9);
            delay = 15 + Random.value * 15;
        } else {
            delay -= Time.deltaTime;
        }
	}
}
