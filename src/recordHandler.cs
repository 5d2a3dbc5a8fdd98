/*
 * Controls the video recording UI around the AVEveryPlay wrapper. init shows it only when
 * recording is possible. startRecording and endRecording switch between the recording indicator
 * and the post-recording panel, and that panel's actions upload the clip with the aircraft name or
 * dismiss it.
 */
using UnityEngine;

public class recordHandler : MonoBehaviour {

    [SerializeField]
    private GameObject recordButton;

    [SerializeField]
    private tk2dSprite blipSprite;

    [SerializeField]
    private GameObject recordUI;

    public bool recordMode;

	// Use this for initialization
	void Start () {
        recordUI.SetActive(false);
        blipSprite.gameObject.SetActive(false);
	}

    public void init() {
        recordButton.SetActive(AVEveryPlay.canRecord);
        gameObject.SetActive(AVEveryPlay.canRecord);
    }

    public void setEnable(bool status) {
        recordUI.SetActive(status);
        blipSprite.gameObject.SetActive(status);
        gameObject.SetActive(status);
    }
	
    public void startRecording() {
        AVEveryPlay.startRecording();
        blipSprite.gameObject.SetActive(true);
        recordUI.SetActive(false);
        recordMode = true;
    }

    public void endRecording() {
        // The recordMode guard makes endRecording do nothing without an active recording, so
        // stopRecording is not called twice.
        if(recordMode) {
            AVEveryPlay.stopRecording();
            recordMode = false;
            blipSprite.gameObject.SetActive(false);
            recordUI.SetActive(true);
        }
    }

    public void uploadVideo() {
        // The aircraft name is set as metadata before the upload call.
        AVEveryPlay.setMetaData("airplane_name", Aircraft.activeAircraft.aircraftName);
        AVEveryPlay.uploadVideo();
        recordUI.SetActive(false);
    }

    public void cancelUploadVideo() {
        recordUI.SetActive(false);

    }

	// Update is called once per frame
	void Update () {
	}
}
