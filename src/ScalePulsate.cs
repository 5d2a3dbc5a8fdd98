using UnityEngine;

public class ScalePulsate : MonoBehaviour {

	[SerializeField]float value = 0.1f;
	[SerializeField]float speed = 14f;
	float num;
	Vector3 baseScale;

	// Use this for initialization
	void Start () {
		baseScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		num += Time.deltaTime * speed;
		// PingPong keeps the factor between 1 and 1 + value; with value 0.1 the scale swings from
		// 100% to 110%.
		transform.localScale = baseScale * (1 + Mathf.PingPong(num, value));
	}
}
