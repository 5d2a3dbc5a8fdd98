/*
 * Draws a black bar across the bottom 32 pixels of the screen, with a label scrolling right at 50
 * pixels per second.
 */
using UnityEngine;

public class SmartBannerTest : MonoBehaviour {
	Texture2D ads;
	float scroll = 200;
	// Use this for initialization
	void Start () {
		ads = new Texture2D(1, 1);
		ads.SetPixel(0, 0, Color.black);
		ads.Apply();
	}

	void OnGUI() {
		GUIStyle style = GUI.skin.label;

		style.fontSize = 25;
		style.fontStyle = FontStyle.Bold;
		style.alignment = TextAnchor.MiddleLeft;

		GUI.DrawTexture(new Rect(0, Screen.height - 32, Screen.width, 32), ads);
		GUI.Label(new Rect(scroll - 200, Screen.height - 32, 200, 32), "Smart Banner");
		// The label sits 200 pixels left of scroll. On an 800-wide screen it moves from -200 to
		// 800, so it is fully off-screen before it wraps.
		scroll = (scroll + 50 * Time.deltaTime) % (Screen.width + 200);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
