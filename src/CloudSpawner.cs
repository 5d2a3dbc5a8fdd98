using UnityEngine;

/// <summary>
/// Spawns clouds once, the first time the camera comes within range plus 1000, and then disables
/// itself.
/// </summary>
public class CloudSpawner : MonoBehaviour {


	public float range = 100;
	public float numCloud = 15;
	public float minSize = 8;
	public float maxSize = 25;
	// Use this for initialization
	void Start () {
	
	}

	void OnDrawGizmosSelected() {
		Gizmos.DrawWireSphere(transform.position, range);
	}

	// Update is called once per frame
	void Update ()
	{
		Vector3 diff = transform.position - Main.instance.cam.transform.position;
		if(diff.magnitude <= range + 1000) {
			// The loop runs while the count is above 0, so numCloud clouds are spawned, 15 with
			// the default.
			while(numCloud > 0) {
				GameObject t = (GameObject) Instantiate(Main.instance.gameHandler.cloud, transform.position + Random.insideUnitSphere * range, Random.rotation);
				t.transform.localScale = Vector3.one * Random.Range(minSize, maxSize);
				t.transform.SetParent(transform);
				numCloud --;
			}

			this.enabled = false;
		}
	}
}
