using UnityEngine;

public class TextFade : TextAnimBase {

	[SerializeField]float initAlpha = 1f;
	[SerializeField]float endAlpha;
	[SerializeField]float waitDuration = 3;
	[SerializeField]float fadeDuration = 1;
	[SerializeField]bool deactivateOnEnd = true;

	Color currentColor;
	float waitTimer;
	float fadeTimer;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Calling init reactivates the object and restarts the wait and the fade from the text's
	/// current colour.
	/// </summary>
	public override void init() {
		gameObject.SetActive(true);
		currentColor = text.color;
		waitTimer = waitDuration;
		fadeTimer = fadeDuration;
		base.init();
	}
	
	// Update is called once per frame
	void Update () {
		if(waitTimer > 0) {
			waitTimer -= Time.deltaTime;
		} else {
			if(fadeTimer <= 0) {
				if(deactivateOnEnd) {
					gameObject.SetActive(false);
				}
			} else {
				fadeTimer -= Time.deltaTime;
				// Alpha falls from 1 to 0 over fadeDuration and ignores initAlpha; it can dip
				// slightly below 0 on the last frame.
				currentColor.a = fadeTimer / fadeDuration;
				text.color = currentColor;
			}
		}
	}
}
