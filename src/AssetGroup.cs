/*
 * Holds one placement category for AssetPlacer: its prefab placers, the chance and weight used in
 * AssetPlacer's random pick, and a scale range applied to each spawned copy. getPath maps the
 * category to a prefab folder path.
 */
using UnityEngine;

[System.Serializable()]
public class AssetGroup : ScriptableObject {
	public AssetType assetType;
	public float chance;
	public AssetPlacer[] assetList;
	public int weight = 1;

	public float minScale = 1;
	public float maxScale = 1;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Any category without its own case falls to the default, the Houses folder.
	/// </summary>
	public string getPath() {

		switch(assetType) {
			case AssetType.Buildings:
			return "Assets/Prefabs/Buildings";
			case AssetType.Grass:
			return "Assets/Prefabs/Grass";
			case AssetType.Trees:
			return "Assets/Prefabs/Trees";
			case AssetType.Palms:
			return "Assets/Prefabs/Palm Trees";
			case AssetType.BillboardPalm:
			return "Assets/Prefabs/Palm Trees Billboard";
			case AssetType.BillboardTrees:
			return "Assets/Prefabs/Trees billboard";
			case AssetType.Tents:
			return "Assets/Prefabs/tents";
			case AssetType.Stones:
			return "Assets/Prefabs/Stones";
			case AssetType.BillboardBush:
			return "Assets/Prefabs/Bush Billboard";
			case AssetType.BillboardGrass:
			return "Assets/Prefabs/Grass Billboard";
			default: 
			return "Assets/Prefabs/Houses";
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
