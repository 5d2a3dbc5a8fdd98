using UnityEngine;

public class MissionCompleted : MonoBehaviour 
{
	public GameObject star1;
	public GameObject star2;
	public GameObject star3;

	public GameObject display;

	public tk2dTextMesh rewardText;

	[SerializeField]
	private GameObject rateObject;

	[SerializeField]
	private GameObject enjoyConfirm;

	[SerializeField]
	private GameObject rateConfirm;

	[SerializeField]
	private GameObject rateEnd;
	
	private float timer;
	private int numStarAppear;
	private int currentStar;
	private bool startCount;
	
	const float starDelay = 0.5f;
	
	// Use this for initialization
	void Start () 
	{
	}

	public void init()
	{
		Main.instance.AnalyticsLogScreen ("completed screen");

		AVAdMobManager.hideBanner ();
		SunHandler.dynamicAudio = false;
		AudioManager.manager.playVictoryMusic ();

		gameObject.SetActive (true);
		Main.instance._UIManager.updateTopBar ();
		display.SetActive (false);
		rateObject.SetActive (false);

		timer = 0;
		startCount = true;
	}


	public void setReward(int value)
	{
		rewardText.text = "+"+value;
	}

	public void setStar(int numStar)
	{
		star1.SetActive (false);
		star2.SetActive (false);
		star3.SetActive (false);

		numStarAppear = numStar;
		currentStar = 0;
	}

	private void confirmNextLevel()
	{
		if (!GameData.inGameAds) 
		{
			if(Main.instance.activeMission.missionID > 7)
				GameData.inGameAds = true;
			else
				GameData.inGameAds = false;
		}

		switch (Main.instance.activeMission.missionID) 
		{
			case 1:
			case 7:
			case 15:
			case 18:
			
			if(GameData.haveRated && !GameData.lowQuality)
			{
				returnToMissionMenu();
				GameData.haveRated = true;
				GameData.save();
			}
			else
			{
				display.SetActive(false);
				rateObject.SetActive(true);
				rateConfirm.SetActive(false);
				rateEnd.SetActive(false);
				enjoyConfirm.SetActive(true);
			}

			break;

			default: returnToMissionMenu();	break; 
		}
	}

	private void enjoyGame()
	{
		rateConfirm.SetActive(true);
		enjoyConfirm.SetActive(false);
	}

	private void returnToMissionMenu()
	{
		Main.instance.onButtonPress ("confirmComplete");
	}

	private void confirmRate()
	{
		#if UNITY_ANDROID
		Application.OpenURL ("market://details?id=com.torriro.lowpolyflight");
		#endif

		rateConfirm.SetActive (false);
		rateEnd.SetActive (true);
		GameData.haveRated = true;
		GameData.save();
	}

	private void cancelRate()
	{
		returnToMissionMenu ();
	}

	private void showStar()
	{
		if (currentStar < numStarAppear)
		{
			AudioManager.manager.playSfx2D(AudioManager.manager.boxPickupClip);
			Invoke("showStar",starDelay);
		}

		switch(currentStar)
		{
			case 1: star1.SetActive(true); break; 
			case 2: star2.SetActive(true); break; 
			case 3: star3.SetActive(true); break; 
		}


		currentStar++;
	}

	void Update()
	{
		if (Main.instance.gameHandler.activeMission.flyThrough == null) 
		{
			Main.instance.cam.updateFollowAndLook();
		}

		if (startCount)
		{
			if (timer >= 4)
			{
				display.SetActive(true);
				startCount = false;
				timer = 0;
				showStar();
			}
			else
				timer += Time.deltaTime;
		}
	}
} 
