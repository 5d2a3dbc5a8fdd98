/*
 * Builds each listed island from three randomly chosen layer prefabs stacked on one another, then
 * scatters 10 to 14 decoration assets over it. Each island is moved to the world origin while it
 * is built, so world-space renderer bounds can serve as local offsets. Afterwards it is put back
 * at its original position.
 */
using UnityEngine;

public class RandomIsland : MonoBehaviour {

	[SerializeField] GameObject[] layer1;
	[SerializeField] GameObject[] layer2;
	[SerializeField] GameObject[] layer3;
	
	[SerializeField] Transform[] islands;
	
	[SerializeField] AssetPlacer[] rareAssets;
	[SerializeField] AssetPlacer[] commonAssets;
	
	
	void Start () {
	
		foreach(Transform t in islands){
			Vector3 prev = t.transform.position;
			
			t.transform.position = Vector3.zero;
			t.transform.localScale = Vector3.one * 1.25f;
			
			GameObject part1 = (GameObject)Instantiate(layer1[Random.Range(0,layer1.Length)]);
			GameObject part2 = (GameObject)Instantiate(layer2[Random.Range(0,layer2.Length)]);
			GameObject part3 = (GameObject)Instantiate(layer3[Random.Range(0,layer3.Length)]);
			
			part1.transform.SetParent(t);
			part2.transform.SetParent(t);
			part3.transform.SetParent(t);

			part1.transform.localPosition = Vector3.zero;
			
			// Layer 2 is shifted by half the gap between the two centres and raised by the full
			// height of layer 1. Layer 3 gets the same half-gap shift from layer 2, plus half of
			// layer 2's height.
			Vector3 pos2 = (part1.renderer.bounds.center - part2.renderer.bounds.center)*0.5f;
			pos2.y += part1.renderer.bounds.size.y;
			
			part2.transform.localPosition = pos2;
			
			Vector3 pos3 = pos2 + (part2.renderer.bounds.center - part3.renderer.bounds.center)*0.5f;
			pos3.y += part2.renderer.bounds.size.y/2;
			
			part3.transform.localPosition = pos3;	
			
			// The integer Random.Range excludes its upper bound, so 10 to 14 assets are placed, a
			// fifth of them rare (rounded down); with 12, the first 2 are rare and the other 10
			// common.
			int assetToPlace = Random.Range(10,15);
			int rareAsset = Mathf.FloorToInt( assetToPlace * 0.2f);
			
			for(;assetToPlace > 0; assetToPlace --){
				AssetPlacer asset;
				
				if(rareAsset > 0){
					asset = (AssetPlacer)Instantiate(rareAssets[Random.Range(0,rareAssets.Length)]);
					rareAsset --;
				}else{
					asset = (AssetPlacer)Instantiate(commonAssets[Random.Range(0,commonAssets.Length)]);
				}
				
				asset.transform.SetParent(t);
				Vector3 assetPos =part1.renderer.bounds.center;
				// Assets are spread over 80% of layer 2's footprint around layer 1's centre and
				// started 10 units up, and then placeObject is called on each.
				assetPos.x += part2.renderer.bounds.size.x * 0.8f * (Random.value - 0.5f);
				assetPos.z += part2.renderer.bounds.size.z * 0.8f * (Random.value - 0.5f);
				assetPos.y += 10;
				
				asset.transform.localPosition = assetPos;
				asset.placeObject();
			}
			
			t.transform.position = prev;
		}
	}
	
	void Update () {
	
	}
}
