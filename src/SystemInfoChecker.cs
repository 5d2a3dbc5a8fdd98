using UnityEngine;

public class SystemInfoChecker : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnGUI () {
		
		// Memory sizes are reported in megabytes, so this adds system and video memory together.
		float totalMemory = SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize;
		int totalCore = SystemInfo.processorCount;
		float totalPixel = Screen.width * Screen.height;

		// Rough score. For example, 4096 MB across 4 cores on a 1920x1080 screen gives
		// 4096*4*1000/2073600, about 7.9.
		float rating = totalMemory * totalCore * 1000 / totalPixel;

		string info = "System Info";

		// The name of the graphics device. (Read Only)
		info += "\n graphic name: " + SystemInfo.graphicsDeviceName;
		// Amount of video memory present.(Read Only)
		info += "\n graphic memory size: " + SystemInfo.graphicsMemorySize;
		// Amount of system memory present.(Read Only)
		info += "\n system memory size: " + SystemInfo.systemMemorySize;
		info += "\n total memory size: " + totalMemory;
		// Number of processors present.(Read Only)
		info += "\n processor count: " + totalCore;
		info += "\n Screen Size: " + Screen.width + " x " + Screen.height;
		// Processor name (Read Only)
		info += "\n processor: " + SystemInfo.processorType;
		// Approximate graphics memory fill rate (Read Only)
		info += "\n fill rate: " + SystemInfo.graphicsPixelFillrate;

		info += "\n rating: " + rating;
		GUI.TextField(new Rect(10, 10, Screen.width, Screen.height), info);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
