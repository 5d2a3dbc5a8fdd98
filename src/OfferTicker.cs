/*
 * Runs the countdown for a timed special offer stored in GameData.offerTime as DateTime ticks.
 * activate unlocks or locks the offers and shows or hides itself. Update writes the remaining time
 * as HH:MM:SS into both labels and locks the offers once time runs out.
 */
using UnityEngine;

public class OfferTicker : MonoBehaviour 
{
	[SerializeField]
	private tk2dTextMesh timerText;
	[SerializeField]
	private tk2dTextMesh timerText2;
	// Use this for initialization
	void Start () 
	{
		activate ();
	}

	public void activate()
	{
		if (GameData.offerTime > System.DateTime.Now.Ticks)
		{
			Main.instance._UIManager.specialOffer.unlockOffers();
			gameObject.SetActive (true);
		}
		else
		{
			Main.instance._UIManager.specialOffer.lockStuffOffers();
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		long endTime = GameData.offerTime;
		
		// Integer division turns ticks into whole seconds and drops the fraction.
		long lTimeDiff = (endTime - System.DateTime.Now.Ticks) / System.TimeSpan.TicksPerSecond;
		if (lTimeDiff >= 0)
		{
			// 3725 s gives 1 h, 2 min and 5 s, shown as "01:02:05"; hours do not wrap at 24.
			int secondsLeft = System.Convert.ToInt32(lTimeDiff % 60);
			int hoursLeft = Mathf.FloorToInt(System.Convert.ToInt32(lTimeDiff / 3600));
			int minsLeft = Mathf.FloorToInt(System.Convert.ToInt32((lTimeDiff-(hoursLeft*3600))/60));
			string timeString = string.Empty;

			if(hoursLeft < 10)
				timeString = "0"+hoursLeft+":";
			else
				timeString = hoursLeft.ToString()+":";

			if(minsLeft < 10)
				timeString = timeString + "0"+ minsLeft+":";
			else
				timeString = timeString + minsLeft.ToString()+":";

			if(secondsLeft < 10)
				timeString = timeString + "0"+ secondsLeft;
			else
				timeString = timeString + secondsLeft.ToString();

			timerText2.text = timerText.text = timeString;
		}
		else
		{
			// Locking happens once the difference in seconds falls below zero.
			Main.instance._UIManager.specialOffer.lockStuffOffers();
			gameObject.SetActive(false);
		}
	}
}
