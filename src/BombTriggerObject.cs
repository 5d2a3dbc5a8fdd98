/*
 * Custom action that plays the bomb drop sound and, 1.65 seconds later via Invoke, shakes the
 * active aircraft's camera at magnitude 1 for 1 second.
 */
using UnityEngine;

public class BombTriggerObject : CustomAction {

	void Start () {
	
	}

    public override void trigger()
    {
        AudioManager.manager.playSfx2D(AudioManager.manager.bombDrop);
        Invoke("shakeCam", 1.65f);
        base.trigger();
    }

    void shakeCam()
    {
        Aircraft.activeAircraft.controller.shakeCam(1f, 1f);
    }
	
    void Update()
    {

    }
}
