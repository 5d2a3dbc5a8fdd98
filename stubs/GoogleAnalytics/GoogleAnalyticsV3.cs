// Stand-in for the Google Analytics plugin: nothing is sent; each screen and event is logged and kept
// in GoogleAnalyticsV3.hits, which is shared so it outlasts scene changes. The instance is made on
// first use when no scene object holds one.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour {
	static GoogleAnalyticsV3 _instance;

	// Entries read "Screen: title" and "Event: category, action, label, value".
	public static List<string> hits = new List<string>();

	public static GoogleAnalyticsV3 instance {
		get {
			if(_instance == null)
				_instance = new GameObject("GoogleAnalyticsV3").AddComponent<GoogleAnalyticsV3>();
			return _instance;
		}
	}

	void Awake() {
		_instance = this;
	}

	public void LogScreen(string title) {
		record("Screen: " + title);
	}

	public void LogEvent(string category, string action, string label, long value) {
		record("Event: " + category + ", " + action + ", " + label + ", " + value);
	}

	void record(string hit) {
		hits.Add(hit);
		Debug.Log("GoogleAnalyticsV3 " + hit);
	}
}
