/*
 * Drives a shop screen with a coin panel and a plane panel, each offering four items whose price
 * labels come from cached store data. On Start it looks up the cached record for each of the eight
 * product IDs through AVOpenIAB and passes each one to updatePrices, which writes the price into
 * the label matching that ID. initCoinShop and initPlaneShop activate the whole screen, show one
 * panel, hide the other and swap the sprites on the two tab buttons. While the screen is active,
 * Escape hands control back to the main menu through Main.
 */
using UnityEngine;

public class IAPManager : MonoBehaviour
{
	/// <summary>
	/// coinShop and planeShop are shown one at a time by the two init methods.
	/// </summary>
	[SerializeField]
	private GameObject coinShop;

	[SerializeField]
	private GameObject planeShop;

	[SerializeField]
	private tk2dSprite coinButton;

	[SerializeField]
	private tk2dSprite planeButton;

	/// <summary>
	/// Each item has a title, description and price mesh, but this class only ever writes the price
	/// meshes.
	/// </summary>
	[SerializeField]
	[Header("Gold IAP")][Space(10)]
	private tk2dTextMesh goldTitle1;

	[SerializeField]
	private tk2dTextMesh goldDesc1;

	[SerializeField] 
	private tk2dTextMesh goldPrice1;

	[Space(2)][SerializeField]
	private tk2dTextMesh goldTitle2;

	[SerializeField]
	private tk2dTextMesh goldDesc2;

	[SerializeField] 
	private tk2dTextMesh goldPrice2;

	[SerializeField][Space(2)]
	private tk2dTextMesh goldTitle3;

	[SerializeField]
	private tk2dTextMesh goldDesc3;
	
	[SerializeField] 
	private tk2dTextMesh goldPrice3;

	[SerializeField][Space(2)]
	private tk2dTextMesh goldTitle4;

	[SerializeField]
	private tk2dTextMesh goldDesc4;
	
	[SerializeField] 
	private tk2dTextMesh goldPrice4;

	[Header("Plane IAP")][SerializeField][Space(10)]
	private tk2dTextMesh planeTitle1;
	
	[SerializeField]
	private tk2dTextMesh planeDesc1;
	
	[SerializeField] 
	private tk2dTextMesh planePrice1;
	
	[Space(2)][SerializeField]
	private tk2dTextMesh planeTitle2;
	
	[SerializeField]
	private tk2dTextMesh planeDesc2;
	
	[SerializeField] 
	private tk2dTextMesh planePrice2;

	[SerializeField][Space(2)]
	private tk2dTextMesh planeTitle3;
	
	[SerializeField]
	private tk2dTextMesh planeDesc3;
	
	[SerializeField] 
	private tk2dTextMesh planePrice3;

	[Space(2)][SerializeField]
	private tk2dTextMesh planeTitle4;
	
	[SerializeField]
	private tk2dTextMesh planeDesc4;
	
	[SerializeField] 
	private tk2dTextMesh planePrice4;

	// Use this for initialization
	void Start () {
		// If a lookup returns null, updatePrices returns at once and that label keeps the text it
		// was given in the editor.
		updatePrices(AVOpenIAB.getCachedSku("flyinggold1"));
		updatePrices(AVOpenIAB.getCachedSku("flyinggold2"));
		updatePrices(AVOpenIAB.getCachedSku("flyinggold3"));
		updatePrices(AVOpenIAB.getCachedSku("flyinggold4"));
		
		updatePrices(AVOpenIAB.getCachedSku("flyingplane1"));
		updatePrices(AVOpenIAB.getCachedSku("flyingplane2"));
		updatePrices(AVOpenIAB.getCachedSku("flyingplane3"));
		updatePrices(AVOpenIAB.getCachedSku("flyingplane4"));
	}

	void updateScreen()
	{
		gameObject.SetActive (true);
	}

	public void updatePrices(CachedSku data)
	{
		if(data == null)
			return;
		
		// An ID that matches no case changes nothing; for example a record with ID "flyinggold3"
		// writes only goldPrice3.
		switch(data.ID)
		{
			case "flyinggold1": goldPrice1.text = data.Price; break;
			case "flyinggold2": goldPrice2.text = data.Price; break;
			case "flyinggold3": goldPrice3.text = data.Price; break;
			case "flyinggold4": goldPrice4.text = data.Price; break;

			case "flyingplane1": planePrice1.text = data.Price; break;
			case "flyingplane2": planePrice2.text = data.Price; break;
			case "flyingplane3": planePrice3.text = data.Price; break;
			case "flyingplane4": planePrice4.text = data.Price; break;
		}
	}

	public void initPlaneShop()
	{
		// Activating this object first makes the panel visible even when the shop was hidden.
		updateScreen ();

		coinShop.SetActive (false);
		planeShop.SetActive (true);

		// Both buttons get a different sprite ID here than in initCoinShop, which marks which tab
		// is open.
		coinButton.spriteId = 58;
		planeButton.spriteId = 59;
	}

	public void initCoinShop()
	{
		updateScreen ();
		
		coinShop.SetActive (true);
		planeShop.SetActive (false);

		coinButton.spriteId = 57;
		planeButton.spriteId = 60;
	}
	
	// Update is called once per frame
	void Update () {
		// Update only runs while this object is active, so Escape is handled only while the shop
		// is showing.
		if(Input.GetKeyDown(KeyCode.Escape))
			Main.instance.onButtonPress("initMainMenu");
	}
}
