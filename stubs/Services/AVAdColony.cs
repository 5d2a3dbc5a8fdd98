// Stand-in for the AdColony bridge: no video is shown and no reward given, unless a test has made a
// video available: then showVideoV4VC plays it at once, reports it finished and returns true. The
// instance is made on first use when no scene object holds one.
using System;
using UnityEngine;

public class AVAdColony : MonoBehaviour {
	static AVAdColony _instance;
	static int videosReady;

	public static event Action<bool> videoFinishedCallback;
	public static int videosShown;

	public string[] zoneID = { "zone1", "zone2", "zone3" };
	public bool initialized;

	public static AVAdColony instance {
		get {
			if(_instance == null)
				_instance = new GameObject("AVAdColony").AddComponent<AVAdColony>();
			return _instance;
		}
	}

	// Tests only: one rewarded video becomes available.
	public static void makeVideoAvailable() {
		videosReady++;
	}

	// Tests only: no videos ready, none shown, no handlers.
	public static void reset() {
		videosReady = 0;
		videosShown = 0;
		videoFinishedCallback = null;
	}

	void Awake() {
		_instance = this;
	}

	public void initialize() {
		initialized = true;
	}

	public static bool showVideoV4VC(bool showPopup, string zone) {
		if(videosReady <= 0)
			return false;
		videosReady--;
		videosShown++;
		Debug.Log("AVAdColony: video shown in " + zone);
		if(videoFinishedCallback != null)
			videoFinishedCallback(true);
		return true;
	}
}
