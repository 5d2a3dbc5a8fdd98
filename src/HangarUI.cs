using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// User interface of the hangar. We scroll left and right using this interface, and call GameHandler after confirming the planes
/// </summary>
public class HangarUI : MonoBehaviour
{
	/// <summary>
	/// Start game button
	/// </summary>
	public GameObject startButton;

	/// <summary>
	/// Purchase button with flying gold currency, if we click it, we will increase the aircraft stock
	/// </summary>
	public GameObject purchaseNormalButton;
	public tk2dTextMesh priceNormalText;

	/// <summary>
	/// Purchase button with real money, this is an IAP (InAppPurchase)
	/// </summary>
	public GameObject purchasePremiumButton;
	public tk2dTextMesh pricePremiumText;

	/// <summary>
	/// Shown for aircrafts that are unlocked by special offer pages, and shows the title of the required page
	/// </summary>
	public GameObject unlockPageButton;
	public tk2dTextMesh unlockPageText;

	public GameObject lotteryButton;

	/// <summary>
	/// Anchor object whose position limits the scrolling of the aircraft buttons
	/// </summary>
	public Transform anchor;

	/// <summary>
	/// Represents the selection bracket around selected plane. We don't scroll the planes on hangar, we scroll this selection bracket reference by this element
	/// </summary>
	public Transform selected;

	/// <summary>
	/// The speed bar control element. Scaling it we represent the top speed attribute of the selected plane
	/// </summary>
	public Transform speedBar;

	/// <summary>
	/// The handle bar control element. Scaling it we represent the turning and climbing attributes of the selected plane.
	/// </summary>
	public Transform handleBar;

	/// <summary>
	/// Text element that represents the maximum passenger amount available in the aircraft
	/// </summary>
	public tk2dTextMesh seatTxt;

	/// <summary>
	/// Template used to create runtime selection buttons for available aircrafts.
	/// </summary>
	public AircraftSelectButton aircraftButton;

	public Transform aircraftButtonHolder;

	/// <summary>
	/// Children of aircraftButtonHolder that are runtime instantiated buttons based on the aircraftButton prefab
	/// </summary>
	public Transform temp;

	public float rightLimit;

	/// <summary>
	/// Reference to our interface views
	/// </summary>
	[SerializeField]
	private GameObject hangarObject, coinTab, infoTab;

	/// <summary>
	/// Represents the active special offer page
	/// </summary>
	[SerializeField]
	private SpecialOfferTab specialOfferTab;

	/// <summary>
	/// Price outputs from IAP (InAppPurchase) system for flyingGold
	/// </summary>
	[SerializeField]
	private tk2dTextMesh goldPrice1,goldPrice2,goldPrice3,goldPrice4;

	/// <summary>
	/// The wifi text only visible in stunt mode missions
	/// </summary>
	[SerializeField]
	private GameObject wifiText;

	/// <summary>
	/// float data used to toggle current left and right position between limis,for button positioning, we dont't want to see buttons that are 20 button far away from the camera pivot point
	/// </summary>
	private float slideSpeed, anchorX;

	private bool canScroll = false;

	private static Dictionary<string, int> bp;
		
	void Start(){
		updateScroll ();
		updateScreen ();
	}
	public void updateScroll()
	{
		// If all buttons fit within twice the anchor's distance, they are centred and scrolling is
		// switched off. Otherwise the anchor X is kept as the scroll bound.
		if (rightLimit < Mathf.Abs (anchor.position.x * 2)) {
			Vector3 pos = aircraftButtonHolder.transform.localPosition;
			pos.x = Mathf.Abs (anchor.position.x) - rightLimit/2;
			aircraftButtonHolder.localPosition = pos;
			canScroll = false;
		} else {
			anchorX = anchor.position.x;
			canScroll = true;
		}
	} 
	/// <summary>
	/// Null SKU data is ignored; unknown IDs change nothing.
	/// </summary>
	public void updatePrices(CachedSku data){
		if(data == null)
			return;
		switch (data.ID) {
		case "flyinggold1":
			goldPrice1.text = data.Price;
			break;
		case "flyinggold2":
			goldPrice2.text = data.Price;
			break;
		case "flyinggold3":
			goldPrice3.text = data.Price;
			break;
		case "flyinggold4":
			goldPrice4.text = data.Price;
			break;
		}
	}
	public void updateScreen(){
		GameData.save();
		GameData.load();
		if(Main.instance.activeMission != null)
			wifiText.SetActive(Main.instance.activeMission.gameMode == MissionObject.MissionType.StuntMode);
		Main.instance._UIManager.updateTopBar();
		ShopItemAircraft currentAircraft = Main.instance.hangarHandler.activeAircraft;
		// IAP unlock state comes from PlayerPrefs, where an itemID value of 1 means bought. This
		// is read again on every refresh.
		if(currentAircraft.unlockMethod == ShopItem.unlockType.IAP){
			currentAircraft.unlocked = PlayerPrefs.GetInt(currentAircraft.itemID,0) == 1;
		}
		else if(currentAircraft.unlockMethod == ShopItem.unlockType.AlwaysAvailable){
			currentAircraft.unlocked = true;
		}
		// All action buttons are hidden first, so exactly one of them shows afterwards, or none
		// for an unknown method.
		startButton.SetActive(false);
		purchasePremiumButton.SetActive(false);
		purchaseNormalButton.SetActive(false);
		unlockPageButton.gameObject.SetActive(false);
		lotteryButton.gameObject.SetActive(false);
		seatTxt.text = currentAircraft.aircraft.seats+"";
		if(currentAircraft.unlocked){
			startButton.SetActive(true);
		}else{
			switch (currentAircraft.unlockMethod) {
			case ShopItem.unlockType.Purchase:
				purchaseNormalButton.SetActive(true);
				priceNormalText.text = currentAircraft.normalPrice+"";
				break;
			case ShopItem.unlockType.IAP:
				purchasePremiumButton.SetActive(true);
				// The store price is cached in PlayerPrefs under IAP_ID+"Price"; "Buy Now!" is
				// shown until a price is stored.
				currentAircraft.premiumPrice = PlayerPrefs.GetString(currentAircraft.IAP_ID+"Price","Buy Now!");
				pricePremiumText.text = currentAircraft.premiumPrice;
				break;
			case ShopItem.unlockType.Unlock:
				// Page-unlock aircraft unlock once the special count reaches their page index.
				// This is set on the in-memory item only and is not saved here.
				if(GameData.getSpecialCount() >= currentAircraft.unlockPage){
					currentAircraft.unlocked = true;
					startButton.SetActive(true);
				}
				else{
					unlockPageButton.gameObject.SetActive(true);
					unlockPageText.text = Main.instance.missionMenu.pageTitle[currentAircraft.unlockPage];
				}
				break;
			case ShopItem.unlockType.Lottery:
				lotteryButton.gameObject.SetActive(true);
				break;
			}
		}
		for (int i = 0; i < Main.instance.hangarHandler.aircraftButtons.Length; i++) {
			Main.instance.hangarHandler.aircraftButtons[i].refresh();
		}
	}
	public void purchaseNormal(){
		// Currency is checked before it is spent, so it cannot go negative. A shortfall opens the
		// coin tab instead.
		if(GameData.currency >= Main.instance.hangarHandler.activeAircraft.normalPrice){	
			GameData.currency -= Main.instance.hangarHandler.activeAircraft.normalPrice;
			GameData.unlockAircraft(Main.instance.hangarHandler.activeAircraft.itemID);
			// The save comes before the flag update, so the unlock is stored before the screen
			// shows it.
			GameData.save();
			Main.instance.hangarHandler.activeAircraft.unlocked = true;
			updateScreen();
		}else{
			hangarObject.SetActive(false);
			coinTab.SetActive(true);
			infoTab.SetActive(false);
			specialOfferTab.gameObject.SetActive(false);
		}
	}
	public void showHanggarUI(){
		specialOfferTab.gameObject.SetActive(false);
		hangarObject.SetActive(true);
		coinTab.SetActive(false);
		infoTab.SetActive(false);
	}
	public void closeInfo(){
		if(specialOfferTab.checkCustomOffer()){
			hangarObject.SetActive(false);
		}else{
			hangarObject.SetActive(true);
		}
		coinTab.SetActive(false);
		infoTab.SetActive(false);
	}
	public void closeCoinTab(){
		specialOfferTab.gameObject.SetActive(false);
		hangarObject.SetActive(false);
		coinTab.SetActive(false);
		infoTab.SetActive(true);
	}
	public void purchasePremium(){
		AVOpenIAB.purchaseItem(Main.instance.hangarHandler.activeAircraft.IAP_ID);
	}
	/// <summary>
	/// Called after an IAP flow to pick up the unlock flag written to PlayerPrefs.
	/// </summary>
	public void purchasePremiumCheck(){
		if(Main.instance.hangarHandler.activeAircraft == null)
			return;
		Main.instance.hangarHandler.activeAircraft.unlocked = PlayerPrefs.GetInt(Main.instance.hangarHandler.activeAircraft.itemID,0) == 1;
		updateScreen();
	}
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Main.instance.onButtonPress("initMainMenu");
		}
		
		// Bar scale is topAirSpeed/500, so 250 fills half. Handling adds turn rate/3 and climb
		// speed/240.
		Vector3 speedScale = new Vector3((Main.instance.hangarHandler.activeAircraft.aircraft.topAirSpeed / 500),1,1);
		Vector3 handleScale = new Vector3((Main.instance.hangarHandler.activeAircraft.aircraft.horizontalAngleAirPerSecond / 3) + (Main.instance.hangarHandler.activeAircraft.aircraft.verticalSpeed/240),1,1);

		speedBar.localScale = Vector3.MoveTowards (speedBar.localScale, speedScale, Time.deltaTime * 1);
		handleBar.localScale = Vector3.MoveTowards (handleBar.localScale, handleScale, Time.deltaTime * 1);
		if (canScroll) {
			updateScroll ();
			int a = Input.touchCount;
			float fastestDrag = 0.0f;
			if (a > 0) {
				while (a > 0) {
					a--;
					Touch touch = Input.touches[a];
					if(touch.phase == TouchPhase.Moved){
					// Only the bottom quarter of the screen scrolls buttons. The fastest
					// horizontal drag among the moving touches wins.
					if ( touch.position.y <= Screen.height * 0.25) {
						float drag = Mathf.Abs(touch.deltaPosition.x);
						if(fastestDrag < drag){
							slideSpeed = touch.deltaPosition.x;
							fastestDrag = drag;
						}
						}
					}
				}
			} 
			Vector3 pos = aircraftButtonHolder.transform.localPosition;
			// The holder moves only left, from 0 down to -(rightLimit + 2*anchorX). Speed decays
			// to 35% each frame, giving a short coast.
			pos.x = Mathf.Clamp (pos.x + slideSpeed * Time.deltaTime, -(rightLimit + (anchorX * 2)), 0);
			slideSpeed *= 0.35f;
			aircraftButtonHolder.localPosition = pos;
		}
	}
}
