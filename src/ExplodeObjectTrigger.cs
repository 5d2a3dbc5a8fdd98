using UnityEngine;

/// <summary>
/// Holds the delay and mesh that ExplodeObject.setup copies.
/// </summary>
public class ExplodeObjectTrigger : MonoBehaviour {

	public float delay;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
