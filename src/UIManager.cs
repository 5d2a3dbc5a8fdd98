/*
 * Acts as the UI hub. At start it subscribes to the store, ad and recording wrappers, and it turns
 * their callbacks into game-state changes while keeping the coin and star top bar current.
 * Inventory queries push prices to the shop screens and replay owned purchases: coin packs are
 * sent for consumption, and aircraft SKUs unlock planes. Coins from packs are credited only when a
 * consume succeeds, then saved and shown. Purchase or consume failures, and purchase successes,
 * request an inventory refresh.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
    
    public GameControl gameControl;
    public tk2dCamera UICam;
    public HangarUI hangarUI;
    public MainMenuHandler mainMenu;
    public PremissionScript premission;
    public MissionCompleted missionCompleted;
    public MissionsMenu missionMenu;
    public FreeMissionUI freeMissionUI;
    public IAPManager IAPScreen;
    public SettingsHandler settingScreen;
    public SpecialOfferHandler specialOffer;
    public GameObject pauseMenu;
    public GameObject topBar;
    public recordHandler recordUI;
    public GameObject[] destroyAble;

    public enum VideoAdsReward {
        Coins_1500,
        StuntMode
    }

    [SerializeField]
    private tk2dTextMesh coinText;

    [SerializeField]
    private tk2dTextMesh starText;
    
    public OfferTicker offerTick;

    /// <summary>
    /// Selects what showVideoAdvert grants; the default is 1500 coins.
    /// </summary>
    public VideoAdsReward currentReward = VideoAdsReward.Coins_1500;
    public FailedScreenHandler failedScreen;

    // Use this for initialization
    void Start() {
        // Subscribing before initialize means callbacks raised during initialization reach these
        // handlers.
        AVEveryPlay.statusUpdate += updateRecordStatus;

        AVOpenIAB.purchaseSuccess += purchaseSucceededEvent;
        AVOpenIAB.purchaseFailed += purchaseFailedEvent;

        AVOpenIAB.consumeSuccess += consumePurchaseSucceededEvent;
        AVOpenIAB.consumeFailed += consumePurchaseFailedEvent;

        AVOpenIAB.inventoryUpdateSuccess += queryInventorySucceededEvent;

        AVOpenIAB.initialize();

        // An inventory loaded before this subscription is processed directly, because its event
        // may already have fired.
        if(AVOpenIAB.inventoryLoaded) {
            queryInventorySucceededEvent(AVOpenIAB._inventory);
        }

        // Recording support is started only when not in low quality.
        if(!GameData.lowQuality) {
            AVEveryPlay.initialize();
        }

        AVAdColony.videoFinishedCallback += OnAdColonyResult;
        AVAdColony.instance.initialize();
    }

    public void OnAdColonyResult(bool success) {
        // The finish callback grants nothing; rewards are applied in showVideoAdvert instead.
        if(success) {
        }
    }

    public void showVideoAdvert(int slot) {
        // The reward is granted as soon as showVideoV4VC returns true, not when the video
        // finishes. The StuntMode case grants nothing here.
        if(AVAdColony.showVideoV4VC(false, AVAdColony.instance.zoneID[slot])) {
            Main.instance.hangarHandler.photoBomberTimer = 1.5f;
            switch(currentReward) {
                case VideoAdsReward.StuntMode:
                    break;
                case VideoAdsReward.Coins_1500:
                    GameData.currency += 1500;
                    GameData.save();
                    
                    updateCoins();
                    break;
            }
        }
    }

    public void updateTopBar() {
        starText.text = GameData.getStarCount().ToString();
        coinText.text = GameData.currency.ToString();
    }

    void Update() {
    }

    void updateRecordStatus(bool state) {
    }

    private void queryInventorySucceededEvent(OnePF.Inventory inventory)
    {
        Main.instance.AnalyticsLogEvent("IAP", "Inventory Query Success", string.Empty, 0);
        // A null inventory stops processing once the analytics event has been logged.
        if(inventory == null) {
            return;
        }

        // Each available SKU is parsed once and handed to all three screens. The special offer
        // screen ignores IDs it does not show.
        foreach(OnePF.SkuDetails _sd in inventory.GetAllAvailableSkus()) {
            CachedSku _p = AVOpenIAB.parseSkuDetail(_sd);
            IAPScreen.updatePrices(_p);
            specialOffer.updatePrices(_p);
            hangarUI.updatePrices(_p);
        }
        // Owned purchases are replayed on every query. Coin packs, flyingoffer1 and the test SKU
        // are sent for consumption, and consumePurchaseSucceededEvent credits their coins. Other
        // listed SKUs call unlockAircraft for one or two planes and save, again on each query.
        foreach(OnePF.Purchase _p in inventory.GetAllPurchases()) {
            Debug.Log("purchased " + _p.Sku);
            switch(_p.Sku) {
                case "flyinggold1":
                case "flyinggold2":
                case "flyinggold3":
                case "flyinggold4":
                case "flyingoffer1":
                case "flyinggold1promo":
                case "flyinggold2promo":
                case "flyinggold3promo":
                case "flyinggold4promo":
                case "android.test.purchased":
                    AVOpenIAB.consumeItem(_p);
                    break;
                // flyingoffer2 and flyingoffer3 both unlock plane10. The 100000 coins for
                // flyingoffer2 are granted only in purchaseSucceededEvent.
                case "flyingoffer2":
                case "flyingoffer3":
                    GameData.unlockAircraft("plane10");
                    GameData.save();
                    break;
                case "flyingplane1":
                    GameData.unlockAircraft("plane9");
                    GameData.unlockAircraft("plane16");
                    GameData.save();
                    break;
                case "flyingplane2":
                    GameData.unlockAircraft("plane20");
                    GameData.unlockAircraft("plane26");
                    GameData.save();
                    break;
                case "flyingplane3":
                    GameData.unlockAircraft("plane15");
                    GameData.unlockAircraft("plane13");
                    GameData.save();
                    break;
                case "flyingplane4":
                    GameData.unlockAircraft("plane12");
                    GameData.unlockAircraft("plane22");
                    GameData.save();
                    break;
                case "flyingairos":
                    GameData.unlockAircraft("plane2");
                    GameData.save();
                    break;
                case "flyingjumbom86":
                    GameData.unlockAircraft("plane8");
                    GameData.save();
                    break;
                case "flyingsupershark":
                    GameData.unlockAircraft("plane10");
                    GameData.save();
                    break;
                case "flyingbritainb":
                    GameData.unlockAircraft("plane9");
                    GameData.save();
                    break;
                case "flyingtropicaltripster":
                    GameData.unlockAircraft("plane12");
                    GameData.save();
                    break;
                case "flyinghawkxt3":
                    GameData.unlockAircraft("plane13");
                    GameData.save();
                    break;
                case "flyingbluearrow":
                    GameData.unlockAircraft("plane15");
                    GameData.save();
                    break;
                case "flyingcolossalmc1":
                    GameData.unlockAircraft("plane16");
                    GameData.save();
                    break;
                case "flyingav3":
                    GameData.unlockAircraft("plane22");
                    GameData.save();
                    break;
                case "flyingblackcat":
                    GameData.unlockAircraft("plane24");
                    GameData.save();
                    break;
                case "flyingrapicspry":
                    GameData.unlockAircraft("plane25");
                    GameData.save();
                    break;
                case "flyingvulcanus":
                    GameData.unlockAircraft("plane26");
                    GameData.save();
                    break;
                default:
                    break;
            }
            // Runs once for each owned purchase, after that purchase has been applied.
            hangarUI.purchasePremiumCheck();
        }
    }

    private void purchaseSucceededEvent(OnePF.Purchase purchase)
    {
        // flyingoffer2 is not consumed by the inventory handler, so its coins are added here at
        // purchase time.
        if(purchase.Sku == "flyingoffer2") {
            GameData.currency += 100000;
            GameData.save();
            updateCoins();
        }
        Main.instance.hangarHandler.photoBomberTimer = 1.5f;
        Main.instance.AnalyticsLogEvent("IAP", "Purchase Success", purchase.Sku, 0);
        // Unlocking and consumption are not done here; they happen when the inventory handler sees
        // the purchase.
        AVOpenIAB.refreshInventory();

    }

    private void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        // A failed purchase also refreshes the inventory, so the shown state follows the store's
        // records.
        Main.instance.AnalyticsLogEvent("IAP", "Purchase Failed", errorCode + " " + errorMessage, 0);
        AVOpenIAB.refreshInventory();
    }

    private void consumePurchaseSucceededEvent(OnePF.Purchase purchase)
    {
        Main.instance.AnalyticsLogEvent("IAP", "Consume Success", purchase.Sku, 0);

        // Coins per consumed pack: gold1, offer1 and gold1promo give 100000; gold2 300000; gold3
        // 2500000; gold4 10000000. Other consumed SKUs, such as android.test.purchased, add
        // nothing.
        switch(purchase.Sku) {
            case "flyinggold1":
            case "flyingoffer1":
            case "flyinggold1promo":
                GameData.currency += 100000;
                GameData.save();
                updateCoins();
                break;
            case "flyinggold2":
            case "flyinggold2promo":
                GameData.currency += 300000;
                GameData.save();
                updateCoins();
                break;
            case "flyinggold3":
            case "flyinggold3promo":
                GameData.currency += 2500000;
                GameData.save();
                updateCoins();
                break;
            case "flyinggold4":
            case "flyinggold4promo":
                GameData.currency += 10000000;
                GameData.save();
                updateCoins();
                break;
        }
    }

    /// <summary>
    /// A coin change redraws the whole top bar, star count included.
    /// </summary>
    void updateCoins() {
        updateTopBar();
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Main.instance.AnalyticsLogEvent("IAP", "Consume Failed", error, 0);
        // A failed consume refreshes the inventory; the purchase is still owned, so the inventory
        // handler sends it for consumption again.
        AVOpenIAB.refreshInventory();
    }
}
