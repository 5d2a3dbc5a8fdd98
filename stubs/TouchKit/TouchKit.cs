// Stand-in for TouchKit: holds the gesture recognisers and runs them over UnityEngine.Input.touches
// when updateTouches is called (at most once a frame), or each frame while shouldAutoUpdateTouches is
// set. The instance is made on first use, on an object of the current scene.
using System.Collections.Generic;
using UnityEngine;

public class TouchKit : MonoBehaviour {
	static TouchKit _instance;

	public bool shouldAutoUpdateTouches = true;

	List<TKSwipeRecognizer> recognizers = new List<TKSwipeRecognizer>();
	int lastFrame = -1;

	public static TouchKit instance {
		get {
			if(_instance == null)
				_instance = new GameObject("TouchKit").AddComponent<TouchKit>();
			return _instance;
		}
	}

	public static void addGestureRecognizer(TKSwipeRecognizer recognizer) {
		instance.recognizers.Add(recognizer);
	}

	public static void updateTouches() {
		TouchKit kit = instance;
		if(kit.lastFrame == Time.frameCount)
			return;
		kit.lastFrame = Time.frameCount;
		Touch[] touches = Input.touches;
		foreach(TKSwipeRecognizer recognizer in kit.recognizers.ToArray())
			recognizer.processTouches(touches);
	}

	void Update() {
		if(shouldAutoUpdateTouches)
			updateTouches();
	}
}
