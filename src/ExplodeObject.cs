/*
 * Replaces an ExplodeObjectTrigger with a copy that takes its delay, world scale, mesh and
 * materials. After the delay it runs MeshExploder on the copy and destroys itself.
 */
using UnityEngine;

public class ExplodeObject : MonoBehaviour {

	float delay;
	// Use this for initialization
	void Start () {
	
	}
	public void setup(ExplodeObjectTrigger obj) {
		delay = obj.delay;
		transform.localScale = obj.transform.lossyScale;
		GetComponent<MeshFilter>().mesh = obj.GetComponent<MeshFilter>().mesh;
		GetComponent<MeshRenderer>().materials = obj.GetComponent<MeshRenderer>().materials;
	}


	
	// Update is called once per frame
	void Update () {
		// Without a call to setup, delay stays 0 and the object explodes on its first Update.
		if(delay <= 0) {
			GetComponent<MeshExploder>().Explode();
			Destroy(gameObject);
		} else {
			delay -= Time.deltaTime;
		}
	}
}
