/*
 * Runs the paged mission-selection screen. Pages lie side by side and are changed by swipes or the
 * prev/next methods; each page has a lock overlay. A confirm panel and a one-shot advert panel sit
 * alongside. Start registers a horizontal swipe recognizer with TouchKit and turns off its
 * automatic touch updates, so init and Update call updateTouches themselves. updatePage sets the
 * lock state, texts and the movement targets for the current page, and Update eases the page strip
 * and pointer toward those targets each frame. Mission buttons call showConfirmScreen, which reads
 * Main.activeMission.
 */
using UnityEngine;

public class MissionsMenu : MonoBehaviour 
{
	[SerializeField]
	private MissionSelectButton[] buttons;

	public string[] pageTitle;



	[SerializeField]
	private Transform[] pages;	

	[SerializeField]
	private Transform anchor;
	
	[SerializeField]
	private Transform anchorPointer;
	
	[SerializeField]
	private Transform pointer;

	[SerializeField]
	private Transform pageTransform;
	
	[SerializeField]
	private GameObject pageLock;

	[SerializeField]
	private tk2dTextMesh titleText;

	[SerializeField]
	private tk2dTextMesh lockText;
	
	[SerializeField]
	private tk2dTextMesh specialText;
	
	private int page;
	
	private Vector3 pageTarget = Vector3.zero;

	private Vector3 pointerTarget = Vector3.zero;

	[SerializeField]
	private GameObject missionSelect;

	[SerializeField]
	private GameObject confirmScreen;

	[SerializeField]
	private tk2dTextMesh missionTitle;

	[SerializeField]
	private tk2dTextMesh missionRewardStar1;

	[SerializeField]
	private tk2dTextMesh missionRewardStar2;

	[SerializeField]
	private tk2dTextMesh missionRewardStar3;
	
	[SerializeField]
	private tk2dTextMesh missionDesc;

	[SerializeField]
	private GameObject tickStar1;
	
	[SerializeField]
	private GameObject tickStar2;
	
	[SerializeField]
	private GameObject tickStar3;

	[SerializeField]
	private GameObject prevButton;
	
	[SerializeField]
	private GameObject nextButton;
	
	[SerializeField]
	private GameObject tutorial2Guide;

	[SerializeField]
	private tk2dSprite previewSprite;

	[SerializeField]
	private GameObject offerAdvert;

	public bool showAdvert = false;

	public float disablePressTimer = 0;
	
	// Use this for initialization
	void Start () 
	{
		TKSwipeRecognizer swipe = new TKSwipeRecognizer(TKSwipeDirection.Horizontal);
		// A left swipe goes to the next page and any other recognized swipe goes to the previous
		// one. Setting the timer stops buttons from treating the swipe as a press.
		swipe.gestureRecognizedEvent += (r) =>
		{
			disablePressTimer = 1f;
			
			if(r.completedSwipeDirection == TKSwipeDirection.Left)
				nextPage();
			else
				prevPage();
		};
		TouchKit.addGestureRecognizer( swipe );
		TouchKit.instance.shouldAutoUpdateTouches = false;

		// Page i sits at x = 2·|anchor.x|·i; for example, anchor.x of -1.5 gives 0, 3, 6 and so
		// on.
		for(int i=0;i<pages.Length;i++)
			pages[i].localPosition = new Vector3(Mathf.Abs(anchor.position.x*2f*i),0,0);

		updatePage ();
	}

	private void updatePage()
	{
		prevButton.SetActive (!(page<=0));
		nextButton.SetActive (!(page>=pages.Length-1));

		// The second-to-last page is gated by stars: it needs (pages.Length - 2) * 5 stars, so 7
		// pages need 25.
		if (page == pages.Length-2) 
		{
			int starCount = (pages.Length - 2) * 5;

			pageLock.SetActive (GameData.getStarCount () < starCount);
			lockText.text = "Earn " + starCount + " Star";
			specialText.text = "Need More Stars";
		} 
		else 
		{
			// Other pages are gated by the special count: page p is locked when p exceeds it below
			// page 3, or exceeds it plus one from page 3 on. With a count of 1, page 2 and page 4
			// are locked and page 3 is open.
			if (page < 3)
				pageLock.SetActive (page > GameData.getSpecialCount ());
			else
				pageLock.SetActive (page > GameData.getSpecialCount () + 1);


			// The last page is never locked and only shows the coming-soon texts.
			if (page == pages.Length - 1) 
			{
				pageLock.SetActive (false);
				lockText.text = "Coming Soon";
				specialText.text = "Keep Tuned!";
			} 
			else 
			{
				if (page > 0)
				{
					// Page 4 names the title of page 2 instead of page 3, and other pages name the
					// page before them. Page 0 leaves the lock texts unchanged.
					if(page == 4)
					{
						lockText.text = "Complete " + pageTitle [page-2];
						specialText.text = "Special Mission";
					}
					else
					{
						lockText.text = "Complete " + pageTitle [page-1];
						specialText.text = "Special Mission";
					}
				}
			}
		}

		// The strip moves the opposite way to the page layout; page 2 with anchor.x of -1.5
		// targets x = -6.
		pageTarget = new Vector3(page*Mathf.Abs(anchor.position.x)*-2,0,0);
		// The pointer moves 0.25 units to the right of anchorPointer for each page.
		pointerTarget = new Vector3(anchorPointer.position.x + page * 0.25f,anchorPointer.position.y,pointer.transform.position.z);
		titleText.text = pageTitle [page];
	}
	
	public void showConfirmScreen()
	{
		// Free-flight and stunt missions go straight to the hangar without the confirm panel.
		if (Main.instance.activeMission.gameMode == MissionObject.MissionType.FreeFlight ||
		    Main.instance.activeMission.gameMode == MissionObject.MissionType.StuntMode)
		{
			Main.instance.onButtonPress("initHangar");
		}
		else
		{
			missionSelect.SetActive(false);
			confirmScreen.SetActive(true);
			
			missionTitle.text = Main.instance.activeMission.missionName;
			missionRewardStar1.text = "+" + Main.instance.activeMission.rewardStar1;
			missionRewardStar2.text = "+" + Main.instance.activeMission.rewardStar2;
			missionRewardStar3.text = "+" + Main.instance.activeMission.rewardStar3;

			tickStar1.SetActive(GameData.star1[Main.instance.activeMission.missionID] == 1);
			tickStar2.SetActive(GameData.star2[Main.instance.activeMission.missionID] == 1);
			tickStar3.SetActive(GameData.star3[Main.instance.activeMission.missionID] == 1);

			missionDesc.text = Main.instance.activeMission.missionDesc;

			previewSprite.SetSprite(Main.instance.activeMission.previewSpriteID);
		}
	}
	
	private void closeConfirm()
	{
		missionSelect.SetActive (true);
		confirmScreen.SetActive (false);
	}

	public void prevPage()
	{
		// Paging works only while the mission list is visible, so swipes over the confirm or
		// advert panel do nothing.
		if (missionSelect.activeSelf && page > 0)
		{
			page--;
			updatePage ();
		}
	}
	
	public void nextPage()
	{
		if (missionSelect.activeSelf && page < pages.Length - 1)
		{
			page++;
			updatePage ();
		}
	}

	public void init()
	{
		TouchKit.updateTouches();
		gameObject.SetActive (true);
		tutorial2Guide.SetActive (!GameData.tutorial2Completed);

		for(int i=0;i<buttons.Length;i++)
		{
			buttons[i].init();
		}

		confirmScreen.gameObject.SetActive(false);

		if (showAdvert) {
			offerAdvert.SetActive (true);
			missionSelect.SetActive (false);
		}
		else
		{
			offerAdvert.SetActive(false);
			missionSelect.SetActive(true);
		}
		
		// The advert flag is cleared here, so each request shows the advert once.
		showAdvert = false;
	}

	public void closeAdvert()
	{
		offerAdvert.SetActive (false);
		missionSelect.SetActive (true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(confirmScreen.activeSelf)
				closeConfirm();
			else
				Main.instance.onButtonPress("initMainMenu");
		}
		
		TouchKit.updateTouches();

		// The timer keeps going below zero, and buttons only check for a value of zero or less.
		disablePressTimer -= Time.deltaTime;
		float speed = Time.deltaTime*5f;
		
		// A factor of 5·deltaTime closes about 8% of the remaining gap per frame at 60 fps.
		pageTransform.localPosition = Vector3.Lerp(pageTransform.localPosition,pageTarget,speed);
		pointer.position = Vector3.Lerp(pointer.position,pointerTarget,speed);
	}
}
