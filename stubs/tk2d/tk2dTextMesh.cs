// Stand-in for the 2D Toolkit text mesh: keeps the text and colour; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour {
	[SerializeField] string _text = "";
	[SerializeField] Color _color = Color.white;

	public string text {
		get { return _text; }
		set { _text = value; }
	}

	public Color color {
		get { return _color; }
		set { _color = value; }
	}
}
