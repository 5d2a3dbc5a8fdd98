/*
 * Scatters copies of a pickup prefab across a horizontal area at scene start, rejecting any point
 * within 2500 units horizontally of an existing pickup, including ones already placed as children.
 * Accepted points are dropped onto the ground by a downward raycast and raised a random height; 50
 * rejections in a row stop placement early.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupSpawner:MonoBehaviour {
	public CubePickUp pickupBase;
	public int numPickUps = 5;
	public Vector3 spawnArea;
	List<CubePickUp> pickups = new List<CubePickUp>();
	void Start () {
		pickups.AddRange(GetComponentsInChildren<CubePickUp>());
		int retry = 50;
		while (numPickUps > 0) {
			bool createObject = true;
			// E.g. spawnArea.x 10000 gives X from -5000 to 5000 around the world origin; the high
			// Y is only the raycast start.
			Vector3 pos = new Vector3((Random.value - 0.5f) * spawnArea.x, 50000f, (Random.value - 0.5f) * spawnArea.z);
			for (int i = 0; i < pickups.Count; i++) {
				Vector3 distance = pos - pickups[i].transform.position;
				distance.y = 0;
				if (distance.magnitude <= 2500) {
					i = 9999;
					createObject = false;
					break;
				}
			}
			if (createObject) {
				retry = 50;
				numPickUps--;
				RaycastHit hit;
				if (Physics.Raycast(pos, Vector3.down, out hit, float.MaxValue)) {
					pos = hit.point;
					pos.y += Random.Range(100, 4500);
				} else {
					pos.y = Random.Range(10000, 20000);
				}
				CubePickUp cube = (CubePickUp)Instantiate(pickupBase);
				cube.transform.position = pos;
				cube.transform.SetParent(transform);
				pickups.Add(cube);
			} else {
				retry--;
				if (retry == 0) {
					numPickUps = 0;
				}
			}
		}
	}
	void OnDrawGizmosSelected() {
		Gizmos.DrawWireCube(transform.position, spawnArea);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
