/*
 * Keeps a UI marker over a world target, showing its distance and an icon that depends on range.
 * Each frame, Update measures the distance from the active aircraft to the target. It projects the
 * target, optionally through the curved-world bend, to screen space with the main camera and then
 * into the UI camera's world space, and places itself there. setLockActive freezes the icon and
 * text as "Locked", and setCustomIcon pins a sprite so the range icon stops changing.
 * setLockDeactivate resets the state so the next visible frame picks a range icon again. The
 * marker destroys itself once its target is gone.
 */
using UnityEngine;

public class LockObject : MonoBehaviour 
{
	private enum LockState
	{
		/// <summary>
		/// The distance checks never produce init, so resetting to it forces the next visible frame
		/// to set a sprite.
		/// </summary>
		init, close, far, veryFar, custom
	}

	public enum CustomLockIcon
	{
		/// <summary>
		/// These values are cast to int and used directly as sprite IDs by setCustomIcon.
		/// </summary>
		Delivery =35, Transport = 36, Emergency = 34
	}

	public Transform target;
	public GameObject display;

	public tk2dTextMesh Distance;
	public tk2dTextMesh Name;

	public tk2dSprite Icon;

	private LockState state;
	/// <summary>
	/// While locked, Update still moves the marker but stops writing the distance and changing the
	/// icon.
	/// </summary>
	private bool locked = false;

	public float displayDistance = 10000f;
	public bool bendObject = true;

	// Use this for initialization
	void Start () 
	{
		transform.localPosition = Vector3.back * 11;
		display.SetActive (false);
	}

	public void setLockActive()
	{
		if (!locked)
		{
			Icon.SetSprite("lock_fire");
			Distance.text = "Locked";													
			locked = true;
		}
	}

	public void setLockDeactivate()
	{
		if (locked)
		{
			// This also clears a custom state, so after a lock ends a custom icon is replaced by a
			// range icon.
			state = LockState.init;
			locked = false;
		}
	}

	public void setCustomIcon(CustomLockIcon icon)
	{
		Icon.SetSprite ((int)icon);
		Icon.color = Color.white;
		state = LockState.custom;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (target == null)
		{
			Destroy(this.gameObject);
			return;
		}

		Vector3 distanceFromPlayer = Aircraft.activeAircraft.transform.position - target.transform.position;

		if (distanceFromPlayer.magnitude <= displayDistance)
		{
			transform.rotation = Quaternion.identity;
			
			Vector3 bendVector;
			
			if(bendObject)
				bendVector = Main.instance.cam.curveWorld.GetBendPoint(target.position);
			else
				bendVector = target.position;

			Vector3 screenPos = Main.instance.cam.camera.WorldToScreenPoint(bendVector);
			screenPos = Main.instance.UICam.camera.ScreenToWorldPoint(screenPos);
			
			if (screenPos.z >= 0)
			{
				// Targets within 100 units hide the marker even though they are inside
				// displayDistance.
				if (distanceFromPlayer.magnitude <= 100f)
					display.SetActive(false);
				else
				{
					display.SetActive(true);
					
					screenPos.z = 0;
					screenPos.x += Main.instance.cam.curveWorld._V_CW_X_Bend_Size_GLOBAL; 
					screenPos.y += Main.instance.cam.curveWorld._V_CW_Y_Bend_Size_GLOBAL; 
					transform.position = screenPos;
				
					if (!locked)
					{
						// The cast truncates, so a distance of 1234.9 shows as "1234".
						int roundedDistance = (int)distanceFromPlayer.magnitude;
						Distance.text = ""+roundedDistance;
						
						if(state != LockState.custom)
						{
							LockState newState = LockState.veryFar;
							
							// The bands are up to 500 for close, below 2000 for far, and otherwise
							// very far; for example 1999 gives far and 2000 gives very far.
							if (distanceFromPlayer.magnitude <= 500f)
								newState = LockState.close;
							else if (distanceFromPlayer.magnitude < 2000f)
								newState = LockState.far;
							
							// The sprite is only set when the band changes, not every frame.
							if(state != newState)
							{
								state = newState;
							
								switch (state)
								{
									case LockState.close: Icon.SetSprite("pointer_close"); break;
									case LockState.far: Icon.SetSprite("lock_far"); break;
									case LockState.veryFar: Icon.SetSprite("lock_very_far"); break;
								}
							}
						}
					}
				}
			}
			else
				display.SetActive(false);
		}
		else
			display.SetActive(false);
	}
}
