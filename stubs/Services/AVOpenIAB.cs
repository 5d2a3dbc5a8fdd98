// Stand-in for the billing bridge over OpenIAB: there is no store here, so it answers unpaid: a
// purchase fails unless a test has marked that item paid. Answers come at once, inside the call.
// The inventory lists the store details a test added and the items bought and not yet consumed.
// parseSkuDetail and getCachedSku keep store details in PlayerPrefs under the item id followed by
// "Title", "Price", "Desc", "PriceValue" and "CurrencyCode".
using System;
using System.Collections.Generic;
using OnePF;
using UnityEngine;

public static class AVOpenIAB {
	public static event Action<Purchase> purchaseSuccess;
	public static event Action<int, string> purchaseFailed;
	public static event Action<Purchase> consumeSuccess;
	public static event Action<string> consumeFailed;
	public static event Action<Inventory> inventoryUpdateSuccess;

	public static bool inventoryLoaded;
	public static Inventory _inventory;

	static bool initialized;
	static List<string> paid = new List<string>();
	static List<Purchase> owned = new List<Purchase>();
	static List<SkuDetails> storeSkus = new List<SkuDetails>();

	// Tests only: the next purchase of this item is paid.
	public static void markPaid(string sku) {
		paid.Add(sku);
	}

	// Tests only: the store lists these details from the next inventory query on.
	public static void addSkuDetails(SkuDetails details) {
		storeSkus.Add(details);
	}

	// Tests only: forgets payments, owned items, store details and the game's handlers.
	public static void reset() {
		purchaseSuccess = null;
		purchaseFailed = null;
		consumeSuccess = null;
		consumeFailed = null;
		inventoryUpdateSuccess = null;
		inventoryLoaded = false;
		_inventory = null;
		initialized = false;
		paid.Clear();
		owned.Clear();
		storeSkus.Clear();
	}

	// Connects and queries the inventory without raising the event; the caller reads _inventory.
	public static void initialize() {
		if(initialized)
			return;
		initialized = true;
		loadInventory();
	}

	public static void refreshInventory() {
		loadInventory();
		if(inventoryUpdateSuccess != null)
			inventoryUpdateSuccess(_inventory);
	}

	static void loadInventory() {
		_inventory = new Inventory(storeSkus, owned);
		inventoryLoaded = true;
	}

	public static void purchaseItem(string sku) {
		if(!paid.Remove(sku)) {
			Debug.Log("AVOpenIAB: " + sku + " not paid");
			if(purchaseFailed != null)
				purchaseFailed(3, "Billing unavailable");
			return;
		}
		Purchase purchase = new Purchase();
		purchase.Sku = sku;
		owned.Add(purchase);
		Debug.Log("AVOpenIAB: " + sku + " bought");
		if(purchaseSuccess != null)
			purchaseSuccess(purchase);
	}

	public static void consumeItem(Purchase purchase) {
		int index = purchase == null ? -1 : owned.FindIndex(p => p.Sku == purchase.Sku);
		if(index < 0) {
			if(consumeFailed != null)
				consumeFailed("Item not owned");
			return;
		}
		owned.RemoveAt(index);
		if(consumeSuccess != null)
			consumeSuccess(purchase);
	}

	public static CachedSku parseSkuDetail(SkuDetails details) {
		CachedSku sku = new CachedSku();
		sku.ID = details.Sku;
		sku.Title = details.Title;
		sku.Desc = details.Description;
		sku.Price = details.Price;
		sku.PriceValue = details.PriceValue;
		sku.CurrencyCode = details.CurrencyCode;
		PlayerPrefs.SetString(sku.ID + "Title", sku.Title ?? "");
		PlayerPrefs.SetString(sku.ID + "Desc", sku.Desc ?? "");
		PlayerPrefs.SetString(sku.ID + "Price", sku.Price ?? "");
		PlayerPrefs.SetString(sku.ID + "PriceValue", sku.PriceValue ?? "");
		PlayerPrefs.SetString(sku.ID + "CurrencyCode", sku.CurrencyCode ?? "");
		return sku;
	}

	// Null for an item whose details were never stored.
	public static CachedSku getCachedSku(string id) {
		if(!PlayerPrefs.HasKey(id + "Price"))
			return null;
		CachedSku sku = new CachedSku();
		sku.ID = id;
		sku.Title = PlayerPrefs.GetString(id + "Title");
		sku.Desc = PlayerPrefs.GetString(id + "Desc");
		sku.Price = PlayerPrefs.GetString(id + "Price");
		sku.PriceValue = PlayerPrefs.GetString(id + "PriceValue");
		sku.CurrencyCode = PlayerPrefs.GetString(id + "CurrencyCode");
		return sku;
	}
}
