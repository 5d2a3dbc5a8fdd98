// Stand-in for the 2D Toolkit camera: only hands out the Camera it sits on.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour {
	public Camera ScreenCamera {
		get { return GetComponent<Camera>(); }
	}
}
