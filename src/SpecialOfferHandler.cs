/*
 * Shows three special-offer panels. Their price labels are filled from cached store SKUs at start
 * and again whenever prices arrive. Purchase buttons can be hidden or shown, which also moves the
 * video button, and Escape returns to the main menu.
 */
using UnityEngine;

public class SpecialOfferHandler : MonoBehaviour {
    [SerializeField]
    private tk2dTextMesh 
        title1,
        desc1,
        price1,
        title2,
        desc2,
        price2,
        title3,
        desc3,
        price3;

    [SerializeField]
    private GameObject[] purchaseButton;

    [SerializeField]
    private GameObject videoButton;

    // Use this for initialization
    void Start() {
        updatePrices(AVOpenIAB.getCachedSku("flyingoffer1"));
        updatePrices(AVOpenIAB.getCachedSku("flyingoffer2"));
        updatePrices(AVOpenIAB.getCachedSku("flyingoffer3"));
    }

    public void updatePrices(CachedSku data) {
        // Null means no cached SKU exists for that ID. IDs other than the three offers fall
        // through the switch, so every store price can be passed here.
        if(data == null) {
            return;
        }
        switch(data.ID) {
            case "flyingoffer1":
                price1.text = data.Price;
                break;
            case "flyingoffer2":
                price2.text = data.Price;
                break;
            case "flyingoffer3":
                price3.text = data.Price;
                break;
        }
    }

    public void lockStuffOffers() {
        foreach(GameObject g in purchaseButton) {
            g.SetActive(false);
        }
        // While the purchase buttons are hidden, the video button sits at the centre; unlockOffers
        // moves it back 3.2 units to the right.
        videoButton.transform.localPosition = Vector3.zero;
    }

    public void unlockOffers() {
        foreach(GameObject g in purchaseButton) {
            g.SetActive(true);
        }
        videoButton.transform.localPosition = Vector3.right * 3.2f;
    }

    public void init() {
        gameObject.SetActive(true);
    }

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            Main.instance.onButtonPress("initMainMenu");
        }
    }
}
