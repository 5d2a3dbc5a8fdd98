/*
 * Runs the in-flight HUD. Start clones the first armor icon into the remaining slots; init resets
 * panels, coin display and speed labels for a session. Update counts down the radio and
 * free-mission banners, redraws armor icons and animates the coin counter started by addCoin. Lock
 * and radar markers are parented under tempUI and radarAnchor so clearTempUI can destroy them
 * together.
 */
using UnityEngine;

public class GameControl : MonoBehaviour {
	
	public SpeedControl speedControl;
	public CircleProgressbar weaponIndicator1;

	public tk2dSprite manualTarget;
	public ButtonSignal actionButton;
	public tk2dTextMesh actionButtonText;
	public Transform radarAnchor;
	public tk2dTextMesh radioText;
	public GameObject radioObject;

	public tk2dSprite landingButton;

	public tk2dTextMesh racePosText;
	public GameObject racePosObject;

	public Transform tempUI;
	public tk2dTextMesh coinText;
	public tk2dTextMesh addedCoinText;
	public tk2dSprite coinSprite;
	
	public GameObject freeMissionComplete;
	public tk2dTextMesh freeMissionCompleteRewardTxt;

	public GameObject stallingWarning;
	public GameObject outboundWarning;
	
	/// <summary>
	/// State for the coin animation: cached colors, fade timer, count-up progress and the value
	/// shown.
	/// </summary>
	private Color coinTextColor;
	private Color coinColor;
	private float countTimer;
	private float addProgress;
	private int currentCoin;

	/// <summary>
	/// Seconds left for the radio text, in unscaled time.
	/// </summary>
	private float radioDuration;
	private float freeMissionDuration;

	[SerializeField]
	private tk2dSprite speedUpButton;
	[SerializeField]
	private tk2dTextMesh speed0;
	[SerializeField]
	private tk2dTextMesh speed1;
	[SerializeField]
	private tk2dTextMesh speed2;

	void Start () {
		// Slot 0 is the template; each later slot gets a clone 0.215 units further right, so the
		// array length sets the icon count.
		for(int n=1;n<armorIcon.Length;n++){
			tk2dSprite newIcon = (tk2dSprite) Instantiate(armorIcon[0]);
			armorIcon[n] = newIcon;
			newIcon.transform.SetParent(armorIcon[0].transform.parent);
			newIcon.transform.position = armorIcon[0].transform.position + Vector3.right*0.215f*n;
		}
	}
	
	public void init(){
		gameObject.SetActive(true);
		radioDuration = 0;
		speedControl.setValue(0);
		freeMissionComplete.SetActive(false);
		radioObject.SetActive(false);
		racePosObject.SetActive(false);
		actionButton.gameObject.SetActive(false);
		
		currentCoin = GameData.currency;
		coinColor = coinSprite.color;
		coinTextColor = coinText.color;
		
		// The coin display starts fully transparent until addCoin shows it.
		coinTextColor.a = coinColor.a = 0;
		coinSprite.color = coinColor;
		coinText.color = addedCoinText.color = coinTextColor;
		
		stallingWarning.SetActive(false);
		outboundWarning.SetActive(false);

		// Top speed rounds up to a multiple of 35: 100 becomes 105, so speedUnit is 15 and the
		// labels read 30, 60 and 90.
		int topSpeed = Mathf.CeilToInt(Aircraft.activeAircraft.topAirSpeed / 35f) * 35;
		// topSpeed / 7 is integer division; it is exact because topSpeed is a multiple of 35.
		int speedUnit = Mathf.CeilToInt(topSpeed / 7);

		speed0.text = "" + (speedUnit * 2);
		speed1.text = "" + (speedUnit * 4);
		speed2.text = "" + (speedUnit * 6);

		speedControl.speedoTopSpeed = topSpeed;

		// In stunt mode the speed-up button only shows when no server role is set; in other modes
		// it always shows.
		if(speedUpButton != null){
			speedUpButton.SetSprite(172);

			if(Main.instance.gameHandler.activeMission.gameMode == MissionObject.MissionType.StuntMode){
				if(ServerManager.targetRole == ServerManager.Roles.None){
					speedUpButton.gameObject.SetActive(true);
				}else{
					speedUpButton.gameObject.SetActive(false);
				}
			}else{
				speedUpButton.gameObject.SetActive(true);
			}
		}

		// The pause button and the banner ad are both kept out of stunt mode.
		pauseButton.SetActive(Main.instance.activeMission.gameMode != MissionObject.MissionType.StuntMode);

		if(GameData.inGameAds && Main.instance.activeMission.gameMode != MissionObject.MissionType.StuntMode){
			AVAdMobManager.showBanner();
		}
		armor.gameObject.SetActive(Main.instance.activeMission.showHealth);
	}

	public void initFreeMissionComplete(){
		// The banner is hidden after six seconds of scaled time.
		freeMissionDuration = 6;
		freeMissionComplete.SetActive(true);
	}
	
	public void clearTempUI(){
		int n = tempUI.childCount;
		while(n>0){
			n--;
			Destroy(tempUI.GetChild(n).gameObject);
		}

		n = radarAnchor.childCount;
		while(n>0){
			n--;
			Destroy(radarAnchor.GetChild(n).gameObject);
		}
	}

	public void updateSpeedButton(){
		// Sprite follows timeScale, and low quality leaves it untouched.
		if(!GameData.lowQuality){
			if(Time.timeScale == 1){
				speedUpButton.SetSprite(172);
			}else{
				speedUpButton.SetSprite(173);
			}
		}
	}

	public void updateRadioText(string text, float duration){
		// Empty text is ignored, so the current message and its timer stay.
		if(text.Length > 0){
			radioObject.SetActive(true);
			radioText.text = text.ToUpper();
			radioDuration = duration;
		}
	}
	
	public LockObject addLockObject(Transform lockTarget, string Name){
		LockObject newMarker = (LockObject) Instantiate(Main.instance.lockObject, transform.position, Quaternion.identity);
		newMarker.target = lockTarget;
		newMarker.Name.text = Name;
		newMarker.transform.SetParent(tempUI);
		return newMarker;
	}

	public RadarObject addRadarObject(Transform target, RadarObject.radarIcon icon){
		RadarObject newMarker = (RadarObject) Instantiate(Main.instance.radarObject);
		newMarker.target = target;
		newMarker.spriteID = icon;
		newMarker.transform.SetParent(radarAnchor);
		return newMarker;
   }

	/// <summary>
	/// Currency changes at once; Update then counts the shown value up and fades the display out.
	/// </summary>
	public void addCoin(int num){
		coinTextColor.a = coinColor.a = 1;
		coinSprite.color = coinColor;
		coinText.color = addedCoinText.color = coinTextColor;
		GameData.currency += num;
		addProgress = 0;
		countTimer = 2;
	}

	[SerializeField]
	private tk2dSprite[] armorIcon;
	[SerializeField]
	private GameObject armor;

	[SerializeField]
	private GameObject pauseButton;

	void Update () {

		if(radioDuration > 0){
			// Unscaled time lets radio text expire even when timeScale changes.
			radioDuration -= Time.unscaledDeltaTime;
			if(radioDuration <= 0){
				// When one of these two messages expires, its follow-up line is shown instead of
				// closing the radio.
				if(radioText.text.Contains("PLANE LAST SEEN BETWEEN…")){
					updateRadioText("FLAT TOP AND POINTY PEAK MOUNTAINS", 10);
				}else if(radioText.text.Contains("COLLECT THE STAR")){
					updateRadioText("RADAR WILL GUIDE YOU", 3);
				}else{
					radioObject.SetActive(false);
				}
			}
		}

		if(freeMissionDuration > 0){
			freeMissionDuration -= Time.deltaTime;
			if(freeMissionDuration <= 0){
				freeMissionComplete.gameObject.SetActive(false);
			}
		}

		// Armor maps to 0–10 filled icons: 45 of 100 gives RoundToInt(4.5), which rounds to even,
		// so 4 slots fill; slot 0 is never changed here.
		int armorCount = Mathf.Max(0, Mathf.RoundToInt(10f * Aircraft.activeAircraft.armor / Aircraft.activeAircraft.armorMax));
		for(int n=1;n<armorIcon.Length;n++){
			if(n <= armorCount){
				armorIcon[n].SetSprite(208);
			}else{
				armorIcon[n].SetSprite(51);
			}
		}

		// For half a second the counter catches up and "+N" shows what remains; then countTimer
		// drains and the last second fades alpha from 1 to 0.
		if(countTimer > 0){
			if(addProgress < 0.5f){
				addProgress += Time.unscaledDeltaTime;

				// Lerping from the moving value with t = progress*2 closes the gap faster than
				// linearly and lands on the total by 0.5 s.
				currentCoin = (int)Mathf.Lerp(currentCoin, GameData.currency, addProgress*2);
				coinText.text = currentCoin.ToString();

				if(addProgress >= 0.5f){
					addedCoinText.text = "";
				}else{
					addedCoinText.text = "+" + (GameData.currency - currentCoin);
				}
			}else{
				countTimer -= Time.unscaledDeltaTime;
				
				if(countTimer <= 1){
					coinTextColor.a = coinColor.a = countTimer;
					coinSprite.color = coinColor;
					coinText.color = addedCoinText.color = coinTextColor;
				}
			}
		}

	}
}
