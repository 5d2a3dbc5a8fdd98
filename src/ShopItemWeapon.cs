using UnityEngine;

/// <summary>
/// A shop entry that carries a weapon. Everything else comes from ShopItem.
/// </summary>
public class ShopItemWeapon : ShopItem {
    public Weapon weapon;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
