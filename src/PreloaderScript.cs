/*
 * Runs the loading screen text and the fading "+1" label. A coroutine changes the hint every 5 s.
 * The static queue and mode carry over to later loading screens, so hints continue where they
 * stopped. addBonus restarts the label's fade and rise and increments the static bonus counter.
 */
using UnityEngine;
using System.Collections;
using VacuumShaders.CurvedWorld;

public class PreloaderScript : MonoBehaviour {


	private static int textQueue;

	public static int bonus;
	[SerializeField]string[] textList;
	[SerializeField]string[] textTooLong;
	[SerializeField]tk2dTextMesh loadingText;
	[SerializeField]tk2dTextMesh plusOne;

	private Color targetColor;
	private Color initColor;

	private Vector3 pos;

	private float timer;
	private float fadeTimer = 0.6f;

	private static bool normalMode = true;

	// Use this for initialization
	void Start () {
		pos = plusOne.transform.position;
		// The label starts fully transparent, and initColor keeps its visible colour for addBonus.
		targetColor = initColor = plusOne.color;
		targetColor.a = 0f;
		plusOne.color = targetColor;
		timer = 0;
		StartCoroutine(updateText());
	}

	void addBonus() {
		plusOne.transform.position = pos;
		plusOne.color = initColor;
		timer = fadeTimer;
		bonus++;
	}
	
	IEnumerator updateText() {
		while(true) {
			// textList is shown once from the start. Then textQueue resets and textTooLong repeats
			// in a loop.
			if(normalMode) {
				loadingText.text = "Please wait...\n" + textList[textQueue];
				textQueue++;
				if(textQueue == textList.Length) {
					textQueue = 0;
					normalMode = false;
				}
			} else {
				loadingText.text = "Please wait...\n" + textTooLong[textQueue];
				textQueue = (textQueue + 1) % textTooLong.Length;
			}
			yield return new WaitForSeconds(5f);
		}
	}

	void Update () {
		
		
		timer -= Time.deltaTime;
		// The timer runs from 0.6 down to 0. Color.Lerp clamps t, so the label stays transparent
		// once the timer goes negative. Example: 0.3 s after addBonus, t is 0.5, or half faded.
		plusOne.color = Color.Lerp(targetColor, initColor, timer / fadeTimer);
		// The label drifts upward at one unit per second.
		plusOne.transform.position += Vector3.up * Time.deltaTime;
	}
}
