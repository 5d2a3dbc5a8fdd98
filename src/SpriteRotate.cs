/*
 * Spins this object around its local z axis at speed degrees per second, using a coroutine that
 * steps once per frame.
 */
using UnityEngine;
using System.Collections;

public class SpriteRotate : MonoBehaviour {

	[SerializeField] float speed;

	// Use this for initialization
	void Start () {
		StartCoroutine(rotateSprite());
	}
	
	IEnumerator rotateSprite () {
		
		while(true) {
			transform.Rotate(Vector3.forward * speed * Time.deltaTime);
			yield return false;
		}
	}
	void Update () {
	
	
	}
}
