using UnityEngine;

public class DestroyTimer : MonoBehaviour {

	public float timer;

	// Use this for initialization
	void Start () {
		// Destroy is scheduled once; Update is disabled because it has nothing to do.
		Destroy (gameObject, timer);
		enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
