/*
 * Base controller on the same object as an Aircraft: init and disabled look it up to start or
 * deactivate it, and the shake, hit and booster hooks do nothing unless overridden.
 */
using UnityEngine;

public class AircraftControl:MonoBehaviour
{
	public Aircraft aircraft;
	
	private void Start()
	{
	}
	
		
	public virtual void suppressShake()
	{
		
	}
	
	public virtual void shakeCam(float magnitude,float duration)
	{
		
	}
	
	public virtual void hit(Projectile projectile)
	{
		
	}
	
	public virtual void boosterActivated()
	{
		
	}
	
	public virtual void init()
	{
		aircraft=GetComponent<Aircraft>();
		aircraft.init();
	}
	
	public virtual void disabled()
	{
		aircraft=GetComponent<Aircraft>();
		aircraft.deactivate();
	}
	
	private void Update()
	{
		
	}
	
}
