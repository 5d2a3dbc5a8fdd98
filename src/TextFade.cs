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
	/// current colour at initAlpha.
	/// </summary>
	public override void init() {
		gameObject.SetActive(true);
		currentColor = text.color;
		currentColor.a = initAlpha;
		text.color = currentColor;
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
				// Alpha falls from initAlpha to endAlpha over fadeDuration.
				currentColor.a = Mathf.Lerp(endAlpha, initAlpha, fadeTimer / fadeDuration);
				text.color = currentColor;
			}
		}
	}
}
