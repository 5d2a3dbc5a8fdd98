/*
 * Shows one aircraft in the hangar picker. Start sets its sprite and shows the recommended tag
 * only if the item matches the active mission's recommended plane. When the hangar allows a plane
 * change, selected loads the plane, redraws the hangar screen and moves the shared selection
 * marker onto this button.
 */
using UnityEngine;

public class AircraftSelectButton : MonoBehaviour {
	
	public ShopItemAircraft shopItem;
	[SerializeField] private tk2dSprite bg;
	[SerializeField] private tk2dSprite recommendedTag;
	[SerializeField] private tk2dSprite ownedTag;
	// Use this for initialization
	void Start () {
		bg.SetSprite(shopItem.spriteID);
		if(Main.instance.activeMission.recommended == shopItem.itemID)
			recommendedTag.gameObject.SetActive(true);
		else recommendedTag.gameObject.SetActive(false);
		
		refresh();
	}
	
	public void refresh () {
		// Owned means bought or free, so an always-available plane shows the tag without being
		// unlocked.
		ownedTag.gameObject.SetActive(shopItem.unlocked || shopItem.unlockMethod == ShopItem.unlockType.AlwaysAvailable);
	}
	
	void selected () {
		if(Main.instance.hangarHandler.canChangePlane){

			Main.instance.hangarHandler.refreshPlane(shopItem);
			Main.instance.hangarUI.updateScreen();
			Vector3 newPos =transform.position;
			newPos.z = -1f;
			Main.instance.hangarUI.selected.transform.position = newPos;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
