using UnityEngine;

public class TextAnimBase : MonoBehaviour {

	public tk2dTextMesh text;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Subclasses override this to restart their animation; the base version does nothing.
	/// </summary>
	public virtual void init() {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
