/*
 * Spawns numCloud cloud copies once at start as children of this object. Each is placed at a
 * random local point inside boxSize and given a random uniform scale between minScale and
 * maxScale.
 */
using UnityEngine;

public class CloudSpawnBox : MonoBehaviour {
	public Vector3 boxSize;
	Transform[] clouds;
	public int numCloud = 60;

	public float minScale = 35;
	public float maxScale = 100;

	void Start() {
		clouds = new Transform[numCloud];
		for(int i = 0; i < numCloud; i ++) {
			GameObject t = (GameObject) Instantiate(Main.instance.gameHandler.cloud);
			t.transform.SetParent(transform);
			t.transform.localPosition = getRandomBound();
			t.transform.localScale = Vector3.one * Random.Range(minScale, maxScale);
			clouds[i] = t.transform;
		}
	}

	void OnDrawGizmosSelected() {
		Gizmos.DrawWireCube(transform.position, boxSize);
	}

	Vector3 getRandomBound() {
		// Each axis spans half the size either way; for example, a boxSize.x of 200 gives values
		// from -100 to 100.
		return new Vector3((Random.value - .5f) * boxSize.x, (Random.value - .5f) * boxSize.y, (Random.value - .5f) * boxSize.z);
	}

	void Update() {
	}
}
