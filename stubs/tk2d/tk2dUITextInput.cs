// Stand-in for the 2D Toolkit UI text input: keeps the typed text; the label shown while it is empty
// is a text mesh of its own.
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour {
	public tk2dTextMesh emptyDisplayLabel;

	[SerializeField] string text = "";

	public string Text {
		get { return text; }
		set { text = value; }
	}
}
