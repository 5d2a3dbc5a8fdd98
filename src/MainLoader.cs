/*
 * Builds the game scene in stages. Each manager prefab is instantiated in a fixed order with a
 * pause after it and kept inactive. The objects in activationList are then enabled one per pause.
 * Finally the instances are wired into Main, activated, and the loader destroys itself. On devices
 * not flagged low quality every pause is cut to 15%. On low-quality devices the destroyAble lists
 * of the game handler, hangar and UI are removed.
 */
using UnityEngine;
using System.Collections;

public class MainLoader : MonoBehaviour 
{
	public AudioManager AudioManagerPrefab;
	public UIManager UImanagerPrefab;
	public GameHandler GameHandlerPrefab;
	public GameCamera MainCameraPrefab;
	public HangarHandler HangarPrefab;
	public Main MainPrefab;

	[SerializeField]
	private GameObject[] activationList;

	private UIManager UI;
	private GameHandler gameHandler;
	private GameCamera gameCamera;
	private HangarHandler hangarHandler;
	private Main main;

	/// <summary>
	/// These are seconds; for example gameHandlerWait is 4 s on low quality and 0.6 s otherwise.
	/// </summary>
	private float audioWait = 1f;
	private float UIWait = 0.1f;
	private float gameHandlerWait = 4f;
	private float cameraWait = 0.3f;
	private float hangarWait = 0.2f;
	private float mainWait = 0.4f;
	private float activationWait = 0.2f;

	// Use this for initialization
	void Start () 
	{
		if (!GameData.lowQuality)
		{
			audioWait *= 0.15f;
			UIWait *= 0.15f;
			gameHandlerWait *= 0.15f;
			cameraWait *= 0.15f;
			hangarWait *= 0.15f;
			mainWait *= 0.15f;
			activationWait *= 0.15f;
		}

		StartCoroutine (initLoad());
	}

	IEnumerator initLoad()
	{
		Instantiate(AudioManagerPrefab);
		
		yield return new WaitForSeconds(audioWait);
		
		UI = (UIManager)Instantiate(UImanagerPrefab);
		UI.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(UIWait);
		
		gameHandler = (GameHandler)Instantiate(GameHandlerPrefab);
		gameHandler.gameObject.SetActive(false);

		yield return new WaitForSeconds(gameHandlerWait);

		// Each listed object is hidden at once, but element i is destroyed only after i seconds,
		// which spreads the destruction out.
		if(GameData.lowQuality)
		{
			for(int i=0;i<gameHandler.destroyAble.Length;i++)
			{
				gameHandler.destroyAble[i].SetActive(false);
				Destroy(gameHandler.destroyAble[i], i);
			}
		}
		
		// This second gameHandlerWait makes the game handler stage take twice its wait: 8 s on low
		// quality, 1.2 s otherwise.
		yield return new WaitForSeconds(gameHandlerWait);
		
		gameCamera = (GameCamera)Instantiate(MainCameraPrefab);
		gameCamera.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(cameraWait);
		
		hangarHandler = (HangarHandler)Instantiate(HangarPrefab);
		hangarHandler.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(hangarWait);

		// Unlike the game handler list, the hangar and UI lists are destroyed without a per-item
		// delay.
		if(GameData.lowQuality)
		{
			for(int i=0;i<hangarHandler.destroyAble.Length;i++)
			{
				Destroy(hangarHandler.destroyAble[i]);
			}
		}

		if(GameData.lowQuality)
		{
			for(int i=0;i<UI.destroyAble.Length;i++)
			{
				Destroy(UI.destroyAble[i]);
			}
		}
		
		yield return new WaitForSeconds(hangarWait);

		main = (Main)Instantiate(MainPrefab);
		main.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(mainWait);

		for(int i=0;i<activationList.Length;i++)
		{
			activationList[i].SetActive(true);
			yield return new WaitForSeconds(activationWait);
		}

		// The references are set while Main is still inactive, so its Start runs with them in
		// place.
		main.cam = gameCamera;
		main.gameHandler = gameHandler;
		main.hangarHandler = hangarHandler;
		main._UIManager = UI;

		// The hangar handler is not activated in this sequence and stays inactive.
		gameCamera.gameObject.SetActive(true);
		gameHandler.gameObject.SetActive(true);
		main.gameObject.SetActive(true);
		UI.gameObject.SetActive(true);

		Destroy (gameObject);
	}
}
