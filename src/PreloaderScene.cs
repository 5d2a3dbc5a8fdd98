/*
 * Sets the quality flags from the processor count and memory, then starts loading the "game" scene
 * asynchronously.
 */
using UnityEngine;

public class PreloaderScene : MonoBehaviour {

	AsyncOperation async;
	
	// Use this for initialization
	void Start () 
	{
		if (SystemInfo.processorCount <= 2)
		{
			GameData.lowQuality = true;
		}
		else
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			GameData.lowQuality = false;

			// SystemInfo reports both sizes in megabytes.
			if(SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize >= 2048)
				GameData.cameraEffect = true;
		}

		Application.LoadLevelAsync("game");
	}
	
}
