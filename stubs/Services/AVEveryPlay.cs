// Stand-in for the Everyplay video-sharing bridge: nothing is recorded, uploaded or played; it keeps
// the recording state, the metadata, and counts the uploads and replays asked for. Recording is
// possible once initialized.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AVEveryPlay {
	public static event Action<bool> statusUpdate;

	public static bool initialized;
	public static bool isRecording;
	public static bool hasVideo;
	public static int uploads;
	public static int shows;
	public static Dictionary<string, object> metaData = new Dictionary<string, object>();

	public static bool canRecord {
		get { return initialized; }
	}

	// Tests only: not initialized, nothing recorded, no handlers.
	public static void reset() {
		statusUpdate = null;
		initialized = false;
		isRecording = false;
		hasVideo = false;
		uploads = 0;
		shows = 0;
		metaData.Clear();
	}

	public static void initialize() {
		initialized = true;
	}

	public static void startRecording() {
		if(!canRecord || isRecording)
			return;
		isRecording = true;
		if(statusUpdate != null)
			statusUpdate(true);
	}

	public static void stopRecording() {
		if(!isRecording)
			return;
		isRecording = false;
		hasVideo = true;
		if(statusUpdate != null)
			statusUpdate(false);
	}

	public static void setMetaData(string key, object value) {
		metaData[key] = value;
	}

	public static void uploadVideo() {
		if(!hasVideo)
			return;
		uploads++;
		Debug.Log("AVEveryPlay: video uploaded");
	}

	public static void show() {
		shows++;
	}
}
