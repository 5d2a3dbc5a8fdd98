using UnityEngine;

public class SpriteBlink : MonoBehaviour {

	[SerializeField]tk2dSprite sprite;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Color c = sprite.color;
		// Alpha ramps 0 to 1 and back over two seconds.
		c.a = Mathf.PingPong(Time.time, 1);
		sprite.color = c;
		
	}
}
