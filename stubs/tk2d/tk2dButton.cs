// Stand-in for the 2D Toolkit button: no pointer is read and no sprite swapped; the host presses it
// through press (or hold and release), which raise the button's events and, on press, send
// messageName to targetObject with no argument, as the game's receivers take none.
using UnityEngine;

public class tk2dButton : MonoBehaviour {
	public delegate void ButtonHandlerDelegate(tk2dButton source);

	public GameObject targetObject;
	public string messageName = "";

	public event ButtonHandlerDelegate ButtonDownEvent;
	public event ButtonHandlerDelegate ButtonUpEvent;
	public event ButtonHandlerDelegate ButtonPressedEvent;

	// Host: a tap: down, up, pressed, then the message. A hidden or disabled button does nothing.
	public void press() {
		if(!isActiveAndEnabled)
			return;
		hold();
		release();
		if(ButtonPressedEvent != null)
			ButtonPressedEvent(this);
		if(targetObject != null && !string.IsNullOrEmpty(messageName))
			targetObject.SendMessage(messageName);
	}

	// Host: the finger goes down on the button.
	public void hold() {
		if(isActiveAndEnabled && ButtonDownEvent != null)
			ButtonDownEvent(this);
	}

	// Host: the finger lifts; a held button is let go even if it was hidden meanwhile.
	public void release() {
		if(ButtonUpEvent != null)
			ButtonUpEvent(this);
	}
}
