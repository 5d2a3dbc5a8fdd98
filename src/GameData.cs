/*
 * Keeps player progress and settings in static fields and moves them to and from PlayerPrefs.
 * Per-level stars and special flags sit in 100-entry arrays saved under keys with the index
 * appended. Aircraft unlocks live on the hangar items and are read and written under each item's
 * ID. load and unlockAircraft reach the hangar through Main.instance, which must exist first, and
 * startCountDown does the same for the offer ticker.
 */
using UnityEngine;


public class GameData : MonoBehaviour {
	public static bool firstTry = true;
	public static bool tutorial2Completed = true;
	public static bool cameraEffect = true;
	public static int currency = 0;
	public static long offerTime = -1;
	public static bool haveRated = false;
	public static float calibrateValue = 0.0f;
	public static bool inGameAds = false;
	public static bool takeoffTutorialDone = false;
	public static bool radarTutorialDone = false;
	public static bool landingTutorialDone = false;
	public static bool rescueTutorialDone = false;
	public static bool destroyTutorialDone = false;
	public static string username = "";
	public static bool lowQuality = false;

	/// <summary>
	/// Three star slots per level, indexed by level ID.
	/// </summary>
	public static int[] star1 = new int[100];
	public static int[] star2 = new int[100];
	public static int[] star3 = new int[100];
	public static bool[] special = new bool[100];
	
	void Start () {
	}
	
	public static int getStarCount(){
		int count = 0;
		for(int n=0;n<star1.Length;n++){
			// Each level's sum is clamped at zero before counting; getStarInLevel does no
			// clamping.
			count += Mathf.Max(0, star1[n] + star2[n] + star3[n]);
		}
		
		return count;
	}

	public static int getStarInLevel(int levelID){
		return star1[levelID] + star2[levelID] + star3[levelID];
	}
	
	public static int getSpecialCount(){
		int count = 0;
		for(int n=0;n<special.Length; n++){
			if(special[n]) count++;
		}
		
		return count;
	}
	
	public static void unlockAll(){
		for(int n=0;n<special.Length; n++){
			special[n] = true;
		}
		for(int n=0;n<star1.Length; n++){
			star1[n] = 1;
			star2[n] = 1;
			star3[n] = 1;
		}
		currency = 999999;
	}

	public static void resetData(){
		for(int n=0;n<special.Length; n++){
			// After a reset only special[0] stays set.
			special[n] = n == 0;
		}
		for(int n=0;n<star1.Length; n++){
			star1[n] = 0;
			star2[n] = 0;
			star3[n] = 0;
		}
		currency = 0;
	}
		
	public static void load () {
		// One loop fills all four arrays, so they must stay the same length.
		for(int n=0;n<star1.Length; n++){
			special[n] = (PlayerPrefs.GetInt("special"+n, 0) == 1);
			star1[n] = PlayerPrefs.GetInt("star1"+n, 0);
			star2[n] = PlayerPrefs.GetInt("star2"+n, 0);
			star3[n] = PlayerPrefs.GetInt("star3"+n, 0);
		}
		
		for(int n=0;n<Main.instance.hangarHandler.aircraftsAll.Length; n++){
			if(PlayerPrefs.GetInt(Main.instance.hangarHandler.aircraftsAll[n].itemID,0) == 1){
				Main.instance.hangarHandler.aircraftsAll[n].unlocked = true;
			}else{
				Main.instance.hangarHandler.aircraftsAll[n].unlocked = false;
			}
		}


		
		currency = PlayerPrefs.GetInt("currency", 0);
		
		// Stored inverted: a missing key or 0 means firstTry is true, and save writes 0 while it
		// is true.
		firstTry = (PlayerPrefs.GetInt("firstTry", 0) == 0);
		tutorial2Completed = (PlayerPrefs.GetInt("tutorial2Completed", 0) == 1);
		haveRated = (PlayerPrefs.GetInt("haveRated", 0) == 1);
		inGameAds = PlayerPrefs.GetInt("inGameAds", 0) == 1;
		takeoffTutorialDone = PlayerPrefs.GetInt("takeoffTutorialDone", 0) == 1;
		landingTutorialDone = PlayerPrefs.GetInt("landingTutorialDone", 0) == 1;
		radarTutorialDone = PlayerPrefs.GetInt("radarTutorialDone", 0) == 1;
		rescueTutorialDone = PlayerPrefs.GetInt("rescueTutorialDone", 0) == 1;
		destroyTutorialDone = PlayerPrefs.GetInt("destroyTutorialDone", 0) == 1;
		string temp = PlayerPrefs.GetString("offerTime", "");
		// With no stored string offerTime keeps its value; save writes the default as "-1".
		if(temp.Length > 0){
			offerTime = System.Convert.ToInt64(temp);
		}
		// Without a stored name, a new "Player N" with N from 0 to 999 is made each load until
		// saved.
		username = PlayerPrefs.GetString("username", "Player "+Random.Range(0,1000));
	}

	public static void startCountDown(){
		// The offer ends two days after local now, kept as DateTime ticks.
		System.DateTime time = System.DateTime.Now;
		time = time.AddDays(2);
		offerTime = time.Ticks;
		Main.instance._UIManager.offerTick.activate();
	}

	public static void unlockAircraft(string itemID){
		Debug.Log("unlocked "  + itemID);
		// Apart from this item's key, each aircraft's stored key is ignored: only this one and
		// AlwaysAvailable aircraft stay unlocked, all others are locked.
		PlayerPrefs.SetInt(itemID, 1);
		for(int n=0;n<Main.instance.hangarHandler.aircraftsAll.Length ; n++){
			if(itemID == Main.instance.hangarHandler.aircraftsAll[n].itemID){
				Main.instance.hangarHandler.aircraftsAll[n].unlocked = true;
			}else if(Main.instance.hangarHandler.aircraftsAll[n].unlockMethod == ShopItem.unlockType.AlwaysAvailable){
				Main.instance.hangarHandler.aircraftsAll[n].unlocked = true;
			}else{
				Main.instance.hangarHandler.aircraftsAll[n].unlocked = false;
			}
		}
		save();
	}
	
	/// <summary>
	/// Aircraft unlock keys are written by unlockAircraft, not here.
	/// </summary>
	public static void save () {
		for(int n=0;n<star1.Length; n++){
			PlayerPrefs.SetInt("special"+n, (special[n]?1:0));
			PlayerPrefs.SetInt("star1"+n, star1[n]);
			PlayerPrefs.SetInt("star2"+n, star2[n]);
			PlayerPrefs.SetInt("star3"+n, star3[n]);
		}
		
		PlayerPrefs.SetInt("currency", currency);
		PlayerPrefs.SetInt("firstTry", (firstTry?0:1));
		PlayerPrefs.SetInt("tutorial2Completed", (tutorial2Completed?1:0));
		PlayerPrefs.SetInt("haveRated", (haveRated?1:0));
		PlayerPrefs.SetInt("inGameAds", (inGameAds?1:0));
		PlayerPrefs.SetInt("rescueTutorialDone", (rescueTutorialDone?1:0));
		PlayerPrefs.SetInt("landingTutorialDone", (landingTutorialDone?1:0));
		PlayerPrefs.SetInt("radarTutorialDone", (radarTutorialDone?1:0));
		PlayerPrefs.SetInt("takeoffTutorialDone", (takeoffTutorialDone?1:0));
		PlayerPrefs.SetInt("destroyTutorialDone", (destroyTutorialDone?1:0));
		PlayerPrefs.SetString("offerTime", offerTime.ToString());
		PlayerPrefs.SetString("username", username);
	}
	
	void Update () {
	
	}
}
