using UnityEngine;
/// <summary>
/// Rotates the windmill at a random 60 to 90 degrees per second.
/// </summary>
public class Windmill : MonoBehaviour {
	public Transform windmillBase;
	public Renderer renderer;
	// Use this for initialization
	
	
	private float rotationSpeed = 0;
	void Start () {
		rotationSpeed = Random.Range(60, 90);
	}
	
	// Update is called once per frame
	void Update () {
		// Rotation is skipped while the renderer is off screen.
		if(renderer.isVisible){
			windmillBase.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);
		}
	}
}
