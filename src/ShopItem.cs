/*
 * Holds the shop data for one purchasable item: its ID, lock state, how it is unlocked, prices and
 * display indices. Subclasses add the aircraft or weapon that the item represents.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour
{
    public string itemID;
    public bool unlocked;
    public string IAP_ID = string.Empty;

    public enum unlockType
    {
        Purchase,
        IAP,
        Unlock,
        Lottery,
        AlwaysAvailable
    }
    public unlockType unlockMethod;
    public int spriteID;

    public int normalPrice;
    public string premiumPrice;

    public int unlockPage;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
