/*
 * Scatters prefab placers around this object and drops each onto the ground. populateBuildings
 * rebuilds a child holder and, for each attempt, picks a random spot in buildRange and an
 * AssetGroup. addAsset rejects spots whose innerArea overlaps this placer or any spawned one, then
 * spawns the prefab and grounds it through placeObject. prevPos and prevRot keep the pose from
 * before the last grounding for undoPlaceObject.
 */
using UnityEngine;
using System.Collections.Generic;


public class AssetPlacer : MonoBehaviour {
	public Transform anchorA;
	public Transform anchorB;
	public GameObject buildingHolder;
	Vector3 prevPos;
	Quaternion prevRot;
	bool canUndo = false;
	public bool followContour;
	public Vector2 buildRange = Vector2.one * 150;
	public Vector2 innerArea = Vector2.one * 80;
	public int numAssetsMax = 10;
	public List<AssetGroup> assetGroup = new List<AssetGroup>();

	// Use this for initialization
	void Start () {
	
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position, new Vector3(innerArea.x, 0, innerArea.y));
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, new Vector3(buildRange.x, 0, buildRange.y));
	}



	public void populateBuildings() {

		if(assetGroup.Count > 0) {
			if(buildingHolder == null) {
				Transform t = transform.Find("Spawned Buildings");
				if(t != null)
					buildingHolder = t.gameObject;	
			}
			if(buildingHolder != null) 
				DestroyImmediate(buildingHolder);
			
			buildingHolder = new GameObject();
			buildingHolder.name = "Spawned Buildings";

			buildingHolder.transform.parent = transform;
			buildingHolder.transform.position = Vector3.zero;
			buildingHolder.transform.localRotation = Quaternion.identity;
		

			int numBuildings = numAssetsMax;

			while(numBuildings > 0) {
				numBuildings --;

				Vector3 pos = transform.position + new Vector3((Random.value - .5f) * buildRange.x, 0, (Random.value - .5f) * buildRange.y);

				// Picks the group whose running weight total plus chance lies closest to a 0 to
				// 100 roll. With two groups of chance 20 and 70, each of weight 1, and a roll of
				// 65, the first gives |0+20-65| = 45 and the second |1+70-65| = 6, so the second
				// wins. If every distance is 100 or more, no group is picked and this attempt
				// places nothing.
				float rand = Random.value * 100;
				float delta = 100;
				float totalW = 0;
				AssetGroup asset = null;
				foreach(AssetGroup t in assetGroup) {

					float d = Mathf.Abs(totalW + t.chance- rand);
					totalW += t.weight;
					Debug.Log(t.chance + " " + rand);
					if(d >= 0 && d < delta) {
						delta = d;
						asset = t;
					}
				}

				if(asset != null)
					addAsset(asset.assetList[Random.Range(0, asset.assetList.Length)], pos, asset);

			}
		}
	}

	/// <summary>
	/// Tests whether two XZ rectangles overlap on both axes, each innerArea wide and deep and
	/// centred on pos or on the other's position. The comparisons are strict, so rectangles that
	/// only touch do not count as overlapping.
	/// </summary>
	bool testArea(AssetPlacer obj, Vector3 pos, AssetPlacer other) {
		if(pos.x - obj.innerArea.x / 2 < other.transform.position.x + other.innerArea.x / 2) {
			if(pos.x + obj.innerArea.x / 2 > other.transform.position.x - other.innerArea.x / 2) {
				if(pos.z - obj.innerArea.y / 2 < other.transform.position.z + other.innerArea.y / 2) {
					if(pos.z + obj.innerArea.y / 2 > other.transform.position.z - other.innerArea.y / 2) {
						return true;
					}
				}
			}
		}
		return false;
	}


	void addAsset(AssetPlacer obj, Vector3 pos, AssetGroup ag = null) {
		if(testArea(obj, pos, this))
			return;
		AssetPlacer[] placers = buildingHolder.GetComponentsInChildren<AssetPlacer>();
		foreach(AssetPlacer p in placers) {
			if(testArea(obj, pos, p))
				return;
		}

		// Spawning at a height of 50000 puts the anchors above the terrain, so placeObject's
		// downward rays can hit it.
		pos.y = 50000;
		AssetPlacer g = (AssetPlacer) Instantiate(obj, pos, Quaternion.identity);
		g.transform.Rotate(Vector3.up * Random.value * 180);
		g.placeObject();
		g.transform.parent = buildingHolder.transform;

		if(ag != null)
			g.transform.localScale = Vector3.one * Random.Range(ag.minScale, ag.maxScale);
		
	}

	/// <summary>
	/// With one anchor, the object moves onto the hit under anchorA. With two, it keeps its x and z
	/// and either faces from B's hit toward A's at their mean height or takes the lower hit. A
	/// missed ray leaves the position unchanged.
	/// </summary>
	public void placeObject() {
		RaycastHit hit;
		if(Physics.Raycast(anchorA.position, Vector3.down, out hit, float.MaxValue)) {
			prevPos = transform.position;
			prevRot = transform.rotation;
			if(anchorB == null) {
				transform.position = hit.point;
			}
			else {
				Vector3 posFinal = transform.position;

				Vector3 aPos = hit.point;
				if(Physics.Raycast(anchorB.position, Vector3.down, out hit, float.MaxValue)) {
					Vector3 bPos = hit.point;

					if(followContour) {
						transform.rotation = Quaternion.LookRotation(aPos - bPos);
						posFinal.y = (aPos.y + bPos.y) / 2;

						transform.position = posFinal;
					}
					else {
						posFinal.y = Mathf.Min(aPos.y, bPos.y);
						transform.position = posFinal;
					}
				}
			}
		}
	}

	public void undoPlaceObject() {
		Vector3 tmpPos = transform.position;
		Quaternion tmpRot = transform.rotation;
		transform.position = prevPos;
		transform.rotation = prevRot;
		prevPos = tmpPos;
		prevRot = tmpRot;
	}

	
	// Update is called once per frame
	void Update () {
	
	}
}
