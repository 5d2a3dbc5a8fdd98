using UnityEngine;

public class MainMenuHandler : MonoBehaviour 
{
	[SerializeField]
	private GameObject tapObject;

	// Use this for initialization
	void Start () 
	{
	}

	public void init()
	{
		gameObject.SetActive(true);

		// The tap prompt is removed once firstTry is false.
		if(tapObject != null && !GameData.firstTry)
			Destroy(tapObject);
	}

	// Update is called once per frame
	void Update () 
	{
	}
}
