/*
 * Connects a tk2dButton to Main: init subscribes to the button's down, up and press events, and
 * each handler passes this object's ID string to the matching Main method, which decides what the
 * press does.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dButton))]
public class ButtonSignal : MonoBehaviour {

	public string ID;
	
	private tk2dButton but;
	
	// Use this for initialization
	void Start () {
		init();
	}
	
	public virtual void init () {
	
		but = GetComponent<tk2dButton>();
		
		but.ButtonDownEvent += onDown;
		but.ButtonUpEvent += onUp;
		but.ButtonPressedEvent += onPress;
	}
	
	public virtual void onDown(tk2dButton but){
		Main.instance.onButtonDown(ID);
	}
	
	public virtual void onUp (tk2dButton but){
		Main.instance.onButtonUp(ID);
	}
	
	public virtual void onPress (tk2dButton but){
		Main.instance.onButtonPress(ID);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
