/*
 * Spawns a random prefab from spawnList at this position with a random rotation, parented under
 * the map, while fewer than maxSpawn tracked objects remain. Each spawned object is destroyed
 * after life seconds unless life is negative. The spawner waits three seconds after each spawn and
 * checks every frame while it is full.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomSpawner : MonoBehaviour {
    public GameObject[] spawnList;
    public int maxSpawn = 6;

    public float life = 60;
    List<GameObject> objects = new List<GameObject>();
    float timer = 0;


	void Start () {
        
	}

	void Update () {
        if (timer <= 0) {

            // At most one destroyed entry is dropped per check, so when several expire together
            // the count falls one at a time.
            objects.Remove(objects.Find(o => o == null));

            if (objects.Count < maxSpawn ) {
                GameObject obj = (GameObject)Instantiate(spawnList[Random.Range(0, spawnList.Length)], transform.position, Random.rotation);

                obj.transform.SetParent(Main.instance.map );

                objects.Add(obj);

                if (life >= 0) {
                    Destroy(obj, life);
                }

                timer = 3;
            }

        } else {
            timer -= Time.deltaTime;
        }
	}
}
