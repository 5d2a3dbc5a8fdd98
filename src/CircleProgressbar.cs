using UnityEngine;

// Round weapon gauge: the fill sprite grows with progress (0 empty, 1 full) and takes the
// gradient's colour at that progress.
public class CircleProgressbar : MonoBehaviour {

	public tk2dSprite fill;

	[SerializeField]
	private float fillProgress = 1;
	[SerializeField]
	private Gradient fillColor;

	private Vector3 fullScale;
	private bool haveFullScale;

	public float progress {
		get { return fillProgress; }
		set {
			fillProgress = Mathf.Clamp01(value);
			updateFill();
		}
	}

	public Gradient color {
		get { return fillColor; }
		set {
			fillColor = value;
			updateFill();
		}
	}

	void Start () {
		updateFill();
	}

	void updateFill(){
		if(fill == null){
			return;
		}
		// The fill's own scale is its full size; it is read once, before the first change.
		if(!haveFullScale){
			fullScale = fill.transform.localScale;
			haveFullScale = true;
		}
		fill.transform.localScale = new Vector3(fullScale.x * fillProgress, fullScale.y * fillProgress, fullScale.z);
		if(fillColor != null){
			fill.color = fillColor.Evaluate(fillProgress);
		}
	}
}
