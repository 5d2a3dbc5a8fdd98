using UnityEngine;

/// <summary>
/// Data only: fields are set in the inspector, and this class never reads them.
/// </summary>
public class AreaData : MonoBehaviour {
    public string AreaName;
    public float radius;
    public AreaData[] subArea;
    public string[] deliveryItemName;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
