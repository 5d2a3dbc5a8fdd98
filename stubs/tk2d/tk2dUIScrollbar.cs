// Stand-in for the 2D Toolkit UI scrollbar: keeps its value, 0 to 1; the host's throttle sets it.
using UnityEngine;

public class tk2dUIScrollbar : MonoBehaviour {
	[SerializeField] float value;

	public float Value {
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}
