using UnityEngine;

public class FormationData : MonoBehaviour {

	public string formationName;
	public Transform[] positions;
	/// <summary>
	/// Seconds the player must stay inside the slot.
	/// </summary>
	public float validDuration = 2;

	// Use this for initialization
	void Start () {
	
	}

	void OnDrawGizmos() {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
