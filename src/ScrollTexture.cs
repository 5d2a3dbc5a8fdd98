/*
 * Scrolls the material's main texture offset by speedX and speedY units per second, starting from
 * zero.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour {

	public Material mat;
	[Range(0f,100f)] public float speedX;
	[Range(0f,100f)] public float speedY;
	
	Vector2 offset ;
	Vector2 currentOffset;
	
	void Start () {
		offset = new Vector2(speedX, speedY);
		mat.mainTextureOffset = Vector2.zero;
	}
	
	void Update () {
		currentOffset += offset * Time.deltaTime;
		mat.mainTextureOffset = currentOffset;
	}
}
