/*
 * Shows a level-specific offer button when the active mission matches a configured level, and
 * wires that button to send a Purchase message back to this object with the offer's ID. The three
 * serialized arrays are parallel and share one index. checkCustomOffer has to run before Purchase
 * so that activePurchaseID is set.
 */
using UnityEngine;

public class SpecialOfferTab : MonoBehaviour {

    [SerializeField]
    private tk2dButton[] customOfferButtons;

    [SerializeField]
    private string[] customOfferID;

    [SerializeField]
    private int[] customOfferLevelID;

    [SerializeField]
    private Transform holder;

    [SerializeField]
    private tk2dTextMesh debugText;

    private tk2dButton activeButton;

    private string activePurchaseID;

    // Use this for initialization
    void Start() {
    }

    public bool checkCustomOffer() {
        // The first matching level whose button has a price label wins. If no level matches, the
        // tab is hidden and false is returned.
        for(int i = 0; i < customOfferLevelID.Length; i++) {
            if(Main.instance.activeMission.missionID == customOfferLevelID[i]) {
                if(activeButton != null) {
                    // Any button from an earlier check is removed, so only one copy sits under
                    // holder.
                    Destroy(activeButton.gameObject);
                }
                activeButton = Instantiate(customOfferButtons[i]) as tk2dButton;
                activeButton.transform.SetParent(holder);
                activeButton.transform.localPosition = Vector3.zero;
                // Removing ButtonSignal and retargeting the button sends its press to Purchase on
                // this object.
                Destroy(activeButton.GetComponent<ButtonSignal>());
                activeButton.targetObject = gameObject;
                activeButton.messageName = "Purchase";

                activePurchaseID = customOfferID[i];

                CachedSku _sku = AVOpenIAB.getCachedSku(activePurchaseID);

                tk2dTextMesh _ptm = activeButton.transform.FindChild("price").GetComponent<tk2dTextMesh>();
                if(_ptm == null) {
                    Debug.Log("priceText null");
                } else {
                    if(_sku == null) {
                        // With no cached SKU, the label falls back to generic text instead of a
                        // price.
                        _ptm.text = "Buy Now";
                    } else {
                        _ptm.text = _sku.Price;
                    }
                    debugText.text = activePurchaseID + " null " + PlayerPrefs.GetString(activePurchaseID + "Title");

                    gameObject.SetActive(true);
                    return true;
                }
            }
        }
        gameObject.SetActive(false);
        return false;
    }

    public void Purchase() {
        debugText.text = "Purchase using; " + activePurchaseID;
        Main.instance.purchasePremium(activePurchaseID);
    }

    // Update is called once per frame
    void Update() {
    }
}
