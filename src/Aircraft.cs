/*
 * Flies one player aircraft from device tilt and a speed slider, moving it through its Rigidbody.
 * Update reads the accelerometer each frame and turns it into heading, pitch (verticalAngle) and
 * roll. It rotates the root transform and the model and subModel children, then checks height and
 * map bounds. FixedUpdate turns the slider into a speed and writes the Rigidbody velocity along
 * the model's forward axis. Collision handlers decide between landing and damage, and damage leads
 * to kill when armor runs out. init sets armor, activeAircraft and maxVertAngle, the divisor
 * Update uses; onGround, recoverTime and groundTimer are shared by the frame, physics and
 * collision code.
 */
using UnityEngine;

public class Aircraft : MonoBehaviour
{
	/// <summary>
	/// Tilt magnitude below which an axis counts as neutral; it is applied to both the turn and the
	/// pitch input.
	/// </summary>
	private const float DEAD_ZONE = 0.025f;
	public string aircraftName;
	[TextArea]
	public string aircraftDesc;
	
	public Transform model;
	public Transform subModel;
	public Transform backAnchor;
	public Transform bottomFire;
	public Transform landingGear;
	
	public Transform camPosTarget;
	public Transform camLookTarget;
	public Transform centerOfMass;
	
	[Tooltip("Number of seats")]
	public int seats=2;
	[Tooltip("Can land on water")]
	public bool landOnWater;
	
	[Range(0,1)][Tooltip("Amount of delay for camera")]
	public float bias=0.85f;
	
	[Tooltip("Max horizontal turn speed on air")]
	public float turnSpeedAirAngleMax=7;
	[Tooltip("Horizontal turn acceleration speed max")]
	public float horizontalAngleAirPerSecond=3;
	
	[Tooltip("Max horizontal turn speed on air")]
	public float turnSpeedGroundAngleMax=1;
	[Tooltip("Horizontal turn acceleration speed max")]
	public float horizontalAngleGroundPerSecond=1;
	
	[Tooltip("Max roll angle on Air")]
	public float turnRollAngleAirMax=50;
	[Tooltip("Max roll angle on Ground")]
	public float turnRollAngleGroundMax=20;
	
	[Tooltip("acceleration vertical persecond")]
	public float verticalSpeed=180;		//angle per second
	[Tooltip("Up angle max (ascending)")]
	public float upAngleMax=45;
	[Tooltip("Down angle max (descending)")]
	public float downAngleMax=45;

	[Tooltip("Aircraft acceleration on air per second")]
	public float airAcceleration=2;
	[Tooltip("Aircraft deceleration on air per second")]
	public float airDeceleration=2;
		
	[Tooltip("Boost value")]
	public float boostPower=2;	
	
	[Tooltip("Aircraft min speed on air")]
	public float minAirSpeed=2;
	[Tooltip("Aircraft top speed on air")]
	public float topAirSpeed=15;
	
	/// <summary>
	/// Seconds the ground speed must stay at 25 or more before the aircraft may pitch up and leave
	/// the ground.
	/// </summary>
	[Tooltip("timer to take to take off after getting max speed")]
	public float groundAccelTakeOff=3;
	[Tooltip("Aircraft acceleration on  ground/wheel down per second")]
	public float groundAcceleration=1;
	[Tooltip("Aircraft deceleration on ground/wheel down per second")]
	public float groundDeceleration=1;
	
	[Tooltip("Aircraft min speed on ground/wheel down")]
	public float minGroundSpeed=0.7f;
	[Tooltip("Aircraft top speed on ground/wheel down")]
	public float topGroundSpeed=2;	
	
	[Tooltip("Aircraft armor")]
	public float armorMax=100;
	public float armor=100;
	
	[Tooltip("Aircraft landing angle (if the delta collision angle less than value and landing gear is down it wont register as damage)")]
	public float landingAngle=15;
	
	public bool onGround;
	
	public float groundHeight;
	/// <summary>
	/// Pitch in degrees, where positive is nose down (descending) and negative is nose up, up to
	/// downAngleMax and upAngleMax.
	/// </summary>
	public float verticalAngle;
	/// <summary>
	/// Accumulates while grounded at speed 25 or more and drops to zero as soon as speed falls
	/// below that.
	/// </summary>
	private float groundTakeOff;
	public float horizontalSpeed;
	public float rollAngle;
	public float speed;
	public float speedMultiplier=1;
	
	
	public bool wheelIsDown;
	/// <summary>
	/// Set in init to the larger of -upAngleMax and downAngleMax; Update divides verticalAngle by
	/// it.
	/// </summary>
	private float maxVertAngle;
	/// <summary>
	/// While positive, FixedUpdate stops driving speed and velocity, and Update stops levelling the
	/// root transform; Update counts it down.
	/// </summary>
	public float recoverTime;
	
	/// <summary>
	/// While positive, the nose is forced down, roll spins, nose-up input is ignored and
	/// FixedUpdate bleeds speed; reaching MAX_HEIGHT sets it to 2π seconds.
	/// </summary>
	public float stallTimer;
	
	/// <summary>
	/// Counted down in FixedUpdate; the takeoff check waits until it reaches zero.
	/// </summary>
	private float groundTimer;
	
	/// <summary>
	/// Set by init, so it refers to the most recently initialised aircraft.
	/// </summary>
	public static Aircraft activeAircraft;
	public AircraftControl controller;
	
	private bool haveWeapon;
	
	[Tooltip("Weapon System")]
	public Weapon weapon1;
	public bool boosterOn;
	
	[Tooltip("Smoke prefabs for damaged")]
	public ParticleSystem smoke;
	public AudioSource engineAudio;
	
	/// <summary>
	/// When true, pitch changes below 50 units above ground are reduced to 40% of the target at 30%
	/// of the rate.
	/// </summary>
	public bool landingHelper=true;
	
	public LandingArea currentLandArea;
	
	/// <summary>
	/// Shared by all aircraft: inBattleMode sets it to 25 seconds and Update counts it down,
	/// refreshing the music when it runs out.
	/// </summary>
	public static float battleTimer;
	/// <summary>
	/// Scales tilt input; init zeroes it and Update ramps it to 1 over one second, so control fades
	/// back in.
	/// </summary>
	private float controlAlter;
	
	public bool enableControl=true;
	
	public bool skyDiver;
	
	public GameObject explodeParticle;
	public ExplodeObjectTrigger explodeObject;
	
	public bool engineFail;
	
	/// <summary>
	/// Minimum gap between skid sounds, counted down in Update.
	/// </summary>
	private float skidDelay;
	
	public bool hangarMode;
	
	public bool almostOutBound;
	/// <summary>
	/// Multiplier on the calibrated vertical tilt before it is clamped.
	/// </summary>
	public static float INVERT=1f;
	/// <summary>
	/// World limits read by Update: beyond MIN/MAX X and Z the aircraft is killed, and within 500
	/// units a warning shows; reaching MAX_HEIGHT forces a stall.
	/// </summary>
	public static float MAX_HEIGHT=float.MaxValue;
	public static float MAX_X=float.MaxValue;
	public static float MAX_Z=float.MaxValue;
	public static float MIN_X=float.MaxValue;
	public static float MIN_Z=float.MaxValue;
	
	public string currentLocation=string.Empty;
	
	/// <summary>
	/// In low quality mode, Start disables these objects and destroys them.
	/// </summary>
	[SerializeField]
	private GameObject[] destroyAble;
	
	/// <summary>
	/// When true, updateGround keeps the gear down in the air as well and leaves the landing button
	/// sprite unchanged.
	/// </summary>
	public bool fixedWheel=true;
	
	public void Start()
	{
		// Rotation that cancels the landing gear's local pitch; Update eases subModel toward it
		// while grounded.
		groundRot=Quaternion.Euler(new Vector3(-landingGear.localEulerAngles.x,0,0));
		
		if(smoke!=null)
			smoke.gameObject.SetActive(false);
		
		
		if(engineAudio!=null){
			engineAudio.volume=AudioManager.manager.sfxMasterVol;
			engineAudio.Play();
		}
		
		if(GameData.lowQuality){
			for(int i=0;i<destroyAble.Length;i++){
				destroyAble[i].SetActive(false);
				// Destroys are staggered 0.3 seconds apart, so element 2 goes at 0.6 s.
				Destroy(destroyAble[i],i*0.3f);
			}
		}
	}
	
	/// <summary>
	/// Shows the smoke and sets engineFail; from then on FixedUpdate forces at least 20 units per
	/// second of downward velocity and keeps battle mode alive.
	/// </summary>
	public void engineFailInit()
	{
		if(smoke!=null)
			smoke.gameObject.SetActive(true);
		
		engineFail=true;
	}
	
	/// <summary>
	/// Destroys the current weapon and builds the selected sky-diver or aircraft weapon under
	/// bottomFire, wiring its indicator and owner. With no selection, the indicator and manual
	/// target are hidden and haveWeapon stays false, so the fire calls do nothing.
	/// </summary>
	public void refreshWeapon()
	{
		haveWeapon=false;
		if(weapon1!=null)
			Destroy(weapon1.gameObject);
		
		if(skyDiver){
			if(Main.instance.gameHandler.selectedSkyDiverWeapon==null){
				Main.instance.controls.weaponIndicator1.gameObject.SetActive(false);
				Main.instance.controls.manualTarget.gameObject.SetActive(false);
			}
			else
			{
				weapon1=Instantiate(Main.instance.gameHandler.selectedSkyDiverWeapon) as Weapon;
				Main.instance.controls.weaponIndicator1.gameObject.SetActive(true);
				
				weapon1.indicator=Main.instance.controls.weaponIndicator1;
				weapon1.owner=gameObject;
				weapon1.enabled=true;
				weapon1.transform.SetParent(bottomFire);
				weapon1.transform.localPosition=Vector3.zero;
				weapon1.transform.localRotation=Quaternion.identity;
				weapon1.init();
				haveWeapon=true;
			}
		}else{
			if(Main.instance.gameHandler.selectedAircraftWeapon==null){
				Main.instance.controls.weaponIndicator1.gameObject.SetActive(false);
				Main.instance.controls.manualTarget.gameObject.SetActive(false);
			}
			else
			{
				
				weapon1=Instantiate(Main.instance.gameHandler.selectedAircraftWeapon) as Weapon;
				// Action-only weapons hide the on-screen indicator, but it is still assigned to
				// them below.
				if(weapon1.onlyTriggerByAction){
					Main.instance.controls.weaponIndicator1.gameObject.SetActive(false);
				}
				else{
					Main.instance.controls.weaponIndicator1.gameObject.SetActive(true);
				}
				weapon1.indicator=Main.instance.controls.weaponIndicator1;
				weapon1.owner=gameObject;
				weapon1.enabled=true;
				weapon1.transform.SetParent(bottomFire);
				weapon1.transform.localPosition=Vector3.zero;
				weapon1.transform.localRotation=Quaternion.identity;
				weapon1.init();
				haveWeapon=true;
			}
		}
	}
	
	/// <summary>
	/// Mirrors the camera position target along local z; a second call restores it.
	/// </summary>
	public void toggleLookBack()
	{
		Vector3 v=camPosTarget.localPosition;
			v.z*=-1;
		camPosTarget.localPosition=v;
	}
	
	/// <summary>
	/// Flips the gear with no speed or ground check, updating both the button sprite and the gear
	/// object.
	/// </summary>
	public void toggleWheel()
	{
		wheelIsDown=!wheelIsDown;
		
		if(wheelIsDown)
			Main.instance.controls.landingButton.SetSprite(113);
		else
			Main.instance.controls.landingButton.SetSprite(112);
		
		
		landingGear.gameObject.SetActive(wheelIsDown);
	}
	
	public void init()
	{
		battleTimer=0;
		controlAlter=0;
		

		gameObject.SetActive(true);
		activeAircraft=this;
		
		refreshWeapon();
		
		if(smoke!=null)
			smoke.gameObject.SetActive(false);
		
		armor=armorMax;
		// With the defaults of 45 and 45, this gives Max(-45, 45) = 45.
		maxVertAngle=Mathf.Max(-upAngleMax,downAngleMax);
		
		Main.instance.cam.transform.position=camPosTarget.position;
		
		// If no centerOfMass is assigned, the reference falls back to subModel and the Rigidbody's
		// computed center of mass is kept.
		if(centerOfMass==null)
			centerOfMass=subModel;
		else
			rigidbody.centerOfMass=centerOfMass.localPosition;
		
		// Aims the camera position target at the look target once, at initialisation.
		camPosTarget.LookAt(camLookTarget);
	}
	
	public void kill()
	{
		stopFireWeapon1();
		
		if(explodeObject!=null)
			Main.instance.createExplodeObject(explodeObject,Main.instance.map);
		
		if(explodeParticle!=null)
		{
			GameObject obj=Instantiate(explodeParticle,transform.position,transform.rotation) as GameObject;
			obj.transform.localScale=transform.localScale;
			obj.transform.SetParent(Main.instance.map);
			// The explosion effect is parented to the map and removed after 0.9 seconds.
			Destroy(obj,0.9f);
		}
		
		Main.instance.initFailedScreen("Your plane has crashed");
		
		// Places the camera 40 units behind and 100 units above the wreck, facing it, before the
		// aircraft object is deactivated.
		Main.instance.cam.transform.position=transform.position-transform.forward*40+Vector3.up*100;
		Main.instance.cam.transform.LookAt(transform.position);
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Brings physics and gear in line with onGround. On the ground, the aircraft is stopped with
	/// gravity on, and groundTimer and recoverTime hold off the physics step. In the air, gravity
	/// is off, speed is minAirSpeed, and the gear follows fixedWheel.
	/// </summary>
	public void updateGround()
	{
		if(onGround)
		{
			subModel.localRotation=Quaternion.Euler(new Vector3(-landingGear.localEulerAngles.x,0,0));
			
			speed=minGroundSpeed;
			
			wheelIsDown=true;
			
			rigidbody.useGravity=true;
			
			groundTimer=1;
			groundTakeOff=0;	
			recoverTime=0.5f;
			speed=0;
			
			rigidbody.isKinematic=false;
			rigidbody.velocity=Vector3.zero;
			rigidbody.angularVelocity=Vector3.zero;
		}else{
			if(fixedWheel)
				wheelIsDown=true;
			else
				wheelIsDown=false;
			rigidbody.useGravity=false;
			
			speed=minAirSpeed;
		}
		
		if(!fixedWheel)
		{
			if(wheelIsDown)
				Main.instance.controls.landingButton.SetSprite(113);
			else
				Main.instance.controls.landingButton.SetSprite(112);
		}
		
		landingGear.gameObject.SetActive(wheelIsDown);
	}
	
	/// <summary>
	/// Entry point for projectile hits; it is ignored while paused, and otherwise starts battle
	/// mode, applies damage and forwards the hit to the controller.
	/// </summary>
	public void hit(Projectile projectile)
	{
		if(Main.instance.gameHandler.isPaused)
			return;
		
		inBattleMode();
		damaged(projectile.damage);
		controller.hit(projectile);
	}
	
	public void deactivate()
	{
		enabled=false;
	}
	
	/// <summary>
	/// Flips the gear flag only when airborne at minAirSpeed or faster; it does not change the gear
	/// object or the button.
	/// </summary>
	public void toggleLandingGear()
	{
		if(speed>=minAirSpeed && !onGround)
			wheelIsDown=!wheelIsDown;
	}
	
	private void FixedUpdate()
	{
		if(Main.instance.gameHandler.isPaused){
			// While paused, a non-kinematic body is zeroed and put to sleep so that it hangs in
			// place.
			if(!rigidbody.isKinematic)
			{
				rigidbody.velocity=Vector3.zero;
				rigidbody.angularVelocity=Vector3.zero;
				rigidbody.Sleep();
			}
			return;
		}
		
		// forceStop makes the body kinematic, which halts all driven movement here.
		if(rigidbody.isKinematic)
			return;
		
		Vector3 v=Vector3.zero;
		
		// Takeoff: once groundTimer has run out and groundTakeOff has reached groundAccelTakeOff,
		// gravity is switched off and the aircraft is airborne.
		if(groundTimer<=0){
			if(onGround)
			{
				if(groundTakeOff>=groundAccelTakeOff){
					rigidbody.useGravity=false;
					onGround=false;
				}
			}
		}else{
			groundTimer-=Time.deltaTime;
		}
		
		// During recoverTime after a collision, the physics engine alone moves the body.
		if(recoverTime<=0)			
		{
			float targetSpeed;
			if(onGround)
			{
				// Ground throttle: a slider value of 0.3 or below stops the aircraft, 0.8 or above
				// gives topGroundSpeed, and values between map linearly. For example, 0.5 with min
				// 0.7 and top 2 gives 1.35.
				if(Main.instance.controls.speedControl.value<=0.3f){
					targetSpeed=0;
				}else if(Main.instance.controls.speedControl.value>=0.8f){
					targetSpeed=topGroundSpeed;		
				}else{
					targetSpeed=minGroundSpeed+(topGroundSpeed-minGroundSpeed)*Main.instance.controls.speedControl.value;		
				}
				
				if(speed>=25){
					groundTakeOff+=Time.deltaTime;
				}else{
					groundTakeOff=0;
				}
				
				// Nose up after enough time at takeoff speed adds an upward component to the
				// velocity.
				if(verticalAngle<0 && groundTakeOff>=groundAccelTakeOff)
					v=Vector3.up;
				
			}else{
				// Air throttle: with min 2, top 15, slider 0.5 and multiplier 1, the target is 2 +
				// 13 × 0.5 = 8.5.
				targetSpeed=minAirSpeed+(topAirSpeed-minAirSpeed)*Main.instance.controls.speedControl.value*speedMultiplier+v.magnitude;		 
				
				// Diving raises the target and adds a downward push. At 40°, the target is scaled
				// by 1.2 here and again below, giving 1.44, and the push is 40/90 ≈ 0.44.
				if(verticalAngle>0){
					targetSpeed*=1+verticalAngle/200;
					v=Vector3.down*verticalAngle/90;
				}else
				{
				}
				
				// Climbing lowers the target: at -40°, the factor is 0.8.
				targetSpeed*=1+verticalAngle/200;
			}
			
			
			if(onGround)
			{
				boosterOn=false;
				if(targetSpeed>speed){
					speed=Mathf.MoveTowards(speed,targetSpeed, Time.deltaTime*groundAcceleration);
				}else {
					// Above top ground speed, for example right after touchdown, speed eases 1%
					// per step toward the target instead of falling at a fixed rate.
					if(speed>=topGroundSpeed){
						speed=Mathf.Lerp(speed,targetSpeed,0.01f);
					}else{
						speed=Mathf.MoveTowards(speed,targetSpeed, Time.deltaTime*groundDeceleration);
					}
				}
			}
			else if(targetSpeed>speed)
			{
				speed=Mathf.MoveTowards(speed,targetSpeed, Time.deltaTime*airAcceleration);
			}
			else
			{
				speed=Mathf.MoveTowards(speed,targetSpeed, Time.deltaTime*airDeceleration);
			}	
			// When the combined speed is below 1, velocity is no longer written; grounded bodies
			// lose horizontal motion, and airborne ones receive v as a force.
			if(speed+v.magnitude>=1)
			{
				Vector3 dir=(model.transform.forward)*(speed)+v;
				
				if(onGround)
				{
					// When level or nose down on the ground, motion is kept horizontal.
					if(verticalAngle>=0)
						dir.y=0;
				}else
				{
					if(engineFail)
					{
						inBattleMode();
						dir.y=Mathf.Min(dir.y,-20);
					}
					// Stalling shakes the camera, cuts speed by 10% every physics step and forces
					// the vertical velocity to at most min(0, dir.y − 10).
					if(stallTimer>0)
					{
						controller.shakeCam(1,0.1f);
						speed*=0.9f;
						dir.y=Mathf.Min(0,dir.y-10);
					}
				}
				
				Main.instance.controls.stallingWarning.SetActive(stallTimer>0);
				// Boosting eases speed toward topAirSpeed and multiplies the velocity by
				// boostPower; boosterOn is cleared whenever the aircraft is grounded.
				if(boosterOn)
				{
					speed=Mathf.Lerp(speed, topAirSpeed,Time.deltaTime*6);
					rigidbody.velocity=dir*boostPower;
					controller.boosterActivated();
				}else{
					rigidbody.velocity=dir;
				}
				
				
				// Spin left over from collisions decays toward zero.
				rigidbody.angularVelocity=Vector3.Lerp(rigidbody.angularVelocity,Vector3.zero,Time.deltaTime*5);
			}else{
				if(onGround)
				{
					Vector3 dir=rigidbody.velocity;
					dir.x=dir.z=0;
					rigidbody.velocity=dir;
					rigidbody.angularVelocity=Vector3.zero;
				}else{
					rigidbody.AddForce(v);
				}
			}
		}
		
		if(smoke!=null && smoke.gameObject.activeSelf){
			// Smoke plays faster with speed: at topAirSpeed, it runs at double rate.
			smoke.playbackSpeed=1+rigidbody.velocity.magnitude/topAirSpeed;
		}
	}
	
	public void fireWeapon1()
	{
		if(haveWeapon)
			weapon1.fire();
	}
	
	public void stopFireWeapon1()
	{
		if(haveWeapon)
			weapon1.stopFire();
	}
	
	private void OnCollisionEnter(Collision col)
	{
		if(Main.instance.gameHandler.isPaused)
			return;
		
		if(hangarMode)
			return;
		
		// Any collision hands the body to physics for 0.3 seconds.
		recoverTime=0.3f;
		
		Projectile projectile=col.gameObject.GetComponent<Projectile>();
		
		if(projectile==null)
		{
			// Hazards cause heavy damage: a Damage-tagged hit at a relative speed of 60 gives 90 +
			// 2 = 92.
			if(col.gameObject.tag=="Damage")
				damaged(90+col.relativeVelocity.magnitude/30);
			else if(!landOnWater && col.gameObject.tag=="Water")
				damaged(60+col.relativeVelocity.magnitude/60);
			else{
				//check for collision relative angle
				
				float collisionAngle;
				
				// A contact counts as a gear touch only if it is no more than 0.15 above the gear;
				// otherwise the angle is set to 999, which always exceeds landingAngle.
				Vector3 diff=col.contacts[0].point-landingGear.position;
				
				if(diff.y<=0.15f)
				{
					// Scaled sine of the pitch: level gives 0, and a 30° nose-down pitch gives 0.5
					// × 90 = 45.
					collisionAngle=Mathf.Abs(Vector3.Dot(model.forward,Vector3.up)*90);
				}else
				{
					collisionAngle=999f;
				}
				
				if(wheelIsDown)
				{
					// With the gear down but too steep, landing areas are gentler. With
					// landingAngle 15, angle 45 and relative speed 20, a landing area gives 10 +
					// 30 × 20 / 400 = 11.5.
					if(collisionAngle>=landingAngle){
						if(col.gameObject.tag=="Landing")
							damaged( 10+(collisionAngle-landingAngle)*col.relativeVelocity.magnitude/400);
						else
							damaged(60+(collisionAngle-landingAngle)*col.relativeVelocity.magnitude/100);
					}
					else
					{
						// A shallow touch on a landing area, or on water when allowed, lands the
						// aircraft: recoverTime 0 resumes driving, and groundTimer 0.7 delays the
						// takeoff check. A shallow touch anywhere else takes 9999 damage.
						if(col.gameObject.tag=="Landing" || (landOnWater && col.gameObject.tag=="Water")){
							playSkidAudio();
							currentLandArea=col.gameObject.GetComponent<LandingArea>();
							recoverTime=0;
							
							onGround	=true;
							

							rigidbody.useGravity=true;
							groundTimer=0.7f;
						}else
							damaged(9999);
					}
				}else{
					// Contact with the gear up deals 9999, which is far above the default armorMax
					// of 100.
					damaged(9999);
				}
			}
		}
		else
		{
			damaged(projectile.damage);
		}
	}
	
	/// <summary>
	/// Does nothing once the game is finished. Smoke appears at 30 armor or below; at 0 or below,
	/// kill runs and armor is clamped to 0.
	/// </summary>
	private void damaged(float num)
	{
		if(!GameHandler.gameFinished)
		{
			armor-=num;
			
			if(armor<=30 && smoke!=null)
				smoke.gameObject.SetActive(true);
			
			if(armor<=0)
			{			
				AudioManager.manager.playSfx(AudioManager.manager.explode,transform.position);
				kill();
				armor=0;
			}
			else
			{
				
				AudioManager.manager.playSfx(AudioManager.manager.damaged[UnityEngine.Random.Range(0,AudioManager.manager.damaged.Length)],transform.position);
			}
			
			// The shake grows with damage: 90 damage gives a magnitude of 2.8.
			controller.shakeCam(1+num/50,0.2f);
		}
	}
	
	/// <summary>
	/// Restores full armor and level, airborne flight. updateGround runs before forceStart so that
	/// forceStart sees onGround false and skips its ground nudge.
	/// </summary>
	public void respawn()
	{
		armor=armorMax;
		
		model.localRotation=subModel.localRotation=Quaternion.identity;
		
		if(smoke!=null)
			smoke.gameObject.SetActive(false);
		
		onGround=false;
		engineFail=false;
		speed=minAirSpeed;
		verticalAngle=rollAngle=horizontalSpeed=0;
		controller.suppressShake();
		
		updateGround();
		
		toggleControl(true);
		forceStart();
		
		if(!rigidbody.isKinematic)
		{
			rigidbody.velocity=Vector3.zero;
			rigidbody.angularVelocity=Vector3.zero;
		}
		
		
		gameObject.SetActive(true);
	}
	
	public void boostStart()
	{
		boosterOn=true;
	}
	
	public void boostEnd()
	{
		boosterOn=false;
	}
	
	/// <summary>
	/// While resting on any collider with the gear down and a shallow pitch, keeps the aircraft
	/// grounded and resets groundTimer to 0.3 on every contact step.
	/// </summary>
	private void OnCollisionStay(Collision col)
	{
		if(Main.instance.gameHandler.isPaused)
			return;
		
		if(hangarMode)
			return;
		
		if(wheelIsDown)
		{
			float collisionAngle=Mathf.Abs(Vector3.Dot(model.forward,Vector3.up)*90);
			
			if(collisionAngle>=landingAngle){
				
			}
			else
			{
				// Skid feedback is shown only when moving, with the shake proportional to speed.
				if(speed>=1){
					controller.shakeCam(speed/100,0.1f);
					playSkidAudio();
				}
				rigidbody.useGravity=true;
				onGround=true;
				groundTimer=0.3f;
			}
		}else{
		}
	}
	
	private void playSkidAudio()
	{
		// Plays only for aircraft, only with the slider at exactly 0, and at most once every 0.2
		// seconds.
		if(!skyDiver && skidDelay<=0 && Main.instance.controls.speedControl.value==0){
			AudioManager.manager.playSfx(AudioManager.manager.wheelSkid,landingGear.position);
			skidDelay=0.2f;
		}
	}
	
	public static void inBattleMode()
	{
		// The battle music starts only when no battle was already running; each call restarts the
		// 25-second timer.
		if(battleTimer<=0)
			AudioManager.manager.playBattleMusic();
		
		battleTimer=25;
	}
	
	public void toggleControl(bool controlEnabled)
	{
		enableControl=controlEnabled;
		
		// Player control and AutoAircraftControl exclude each other; this expects that component
		// on the same object, and it also shows or hides the control UI.
		if(controlEnabled)
			GetComponent<AutoAircraftControl>().enabled=false;
		else
			GetComponent<AutoAircraftControl>().init();
		
		Main.instance.controls.gameObject.SetActive(enableControl);
	}
	
	/// <summary>
	/// Disables this script and makes the body kinematic; forceStart reverses both.
	/// </summary>
	public void forceStop()
	{
		enabled=false;
		if(!rigidbody.isKinematic)
			rigidbody.velocity=Vector3.zero;
		
		rigidbody.isKinematic=true;
	}
	
	public void forceStart()
	{
		enabled=true;
		rigidbody.isKinematic=false;
		
		if(onGround)
		{
			recoverTime=0.5f;
			// A grounded restart gets a small upward nudge and 0.5 seconds of physics-only
			// recovery.
			rigidbody.velocity=Vector3.up*0.1f;
			rigidbody.angularVelocity=Vector3.zero;
		}
	}

	private float barrelRollValue;
	private float backFlipValue;
	
	private float boosterBoostTimer;
	private float inputY;
	
	private Quaternion groundRot;
	
	[SerializeField]
	private LayerMask groundHeightRaycast;
	
	public void Update()
	{
		if(Main.instance.gameHandler.isPaused)
			return;
		
		skidDelay-=Time.deltaTime;
		
		float x;
		x=Input.acceleration.x;
		
		// Calibration: the shifted tilt is clamped to ±c and rescaled to ±1. With a calibration of
		// 0.2 and a raw y of 0.5, the value is 0.7, which stays within ±0.8 and becomes 0.875.
		float c=1-Mathf.Abs(GameData.calibrateValue);
		float s=1/c;
		
		float y=Mathf.Clamp(Mathf.Clamp((Input.acceleration.y+GameData.calibrateValue)*INVERT,-c,c)*s,-1,1);
		
		// The blend factor is twice the gap, so jumps of 0.5 or more are followed at once, while
		// small changes are smoothed.
		inputY=Mathf.Lerp(inputY,y,Mathf.Abs(y-inputY)*2);
		
		if(enableControl)
		{
			x*=controlAlter;
			inputY*=controlAlter;
			controlAlter=Mathf.MoveTowards(controlAlter,1,Time.deltaTime);
		}
		else
		{
			x=inputY=0;
		}
		if(engineAudio!=null)
			engineAudio.pitch=0.7f+0.6f*rigidbody.velocity.magnitude/topAirSpeed;
		
		RaycastHit hit;
		
		// Height above the first hit on the ground layers below the gear; if nothing is hit, the
		// previous value is kept.
		if(Physics.Raycast(landingGear.position,Vector3.down,out hit,float.MaxValue,(int)groundHeightRaycast)){
		   groundHeight=landingGear.position.y-hit.point.y;
		}else{
			
		}
		
		//calculate target horizontal
		if(x>DEAD_ZONE){
			// right
			if(horizontalSpeed<0){
				// Reversing the turn direction cuts the opposite turn speed to 10%, so the
				// aircraft swings over quickly.
				horizontalSpeed*=0.1f;
			}
		}
		else if(x<-DEAD_ZONE){
			if(horizontalSpeed>0){
				horizontalSpeed*=0.1f;
			}
		}
		else{
			x=0;
		}
		
		
		//vertical control/////
		
		boosterBoostTimer=Mathf.MoveTowards(boosterBoostTimer,0,Time.deltaTime);
		
		//down angle
		if(inputY>DEAD_ZONE){
			// Positive tilt lowers the nose; this is ignored on the ground.
			if(onGround){
				inputY=0;
				verticalAngle=0;
			}else{
				if(groundHeight<50 && landingHelper){
					verticalAngle=Mathf.MoveTowards(verticalAngle,inputY*downAngleMax*0.4f,Time.deltaTime*verticalSpeed*0.3f);
				}else{						
					verticalAngle=Mathf.MoveTowards(verticalAngle,inputY*downAngleMax,Time.deltaTime*verticalSpeed);
				}
			}

		}
		//up angle
		else if(inputY<-DEAD_ZONE){
			// Nose up on the ground is allowed only after the takeoff time and is scaled by speed
			// relative to topGroundSpeed.
			if(stallTimer<=0){	//cannot go up while stalling
				if(onGround){
					if(groundTakeOff>=groundAccelTakeOff)
					{
						verticalAngle=Mathf.MoveTowards(verticalAngle,inputY*upAngleMax*Mathf.Min(speed/topGroundSpeed,1),10*Time.deltaTime);
					}else{
						verticalAngle=0;
					}
				}else{
					if(groundHeight<50 && landingHelper){
						verticalAngle=Mathf.MoveTowards(verticalAngle,inputY*upAngleMax*0.4f,verticalSpeed*Time.deltaTime*0.3f);
					}else{
						verticalAngle=Mathf.MoveTowards(verticalAngle,inputY*upAngleMax,verticalSpeed*Time.deltaTime);
					}
				}
			}
		}
		else
		{
		
		}
		
		
		if(onGround){
			if(speed>=topGroundSpeed/2){
				// Ground steering works only at half topGroundSpeed or more, and the turn rate
				// grows with speed.
				horizontalSpeed=Mathf.MoveTowards(horizontalSpeed,turnSpeedGroundAngleMax*x,Time.deltaTime*horizontalAngleGroundPerSecond*speed/topGroundSpeed);
			}
		}else{
			horizontalSpeed=Mathf.MoveTowards(horizontalSpeed,turnSpeedAirAngleMax*x,Time.deltaTime*horizontalAngleAirPerSecond);
		}	
		
		//Stall
		
		if(stallTimer>0){
			// A stall drives the nose toward downAngleMax at 90° per second while the roll keeps
			// turning.
			verticalAngle=Mathf.MoveTowards(verticalAngle,downAngleMax,Time.deltaTime*90);
			rollAngle=Mathf.LerpAngle(rollAngle,rollAngle+Time.deltaTime*Mathf.Abs(360*verticalAngle/downAngleMax),0.2f);
		}
		stallTimer-=Time.deltaTime;
		//calculate roll
		float mult=Mathf.Abs(verticalAngle/maxVertAngle);
		
		Vector3 euler=transform.eulerAngles;
		
		// Within 50 units of the ceiling the camera shakes, and at the ceiling a stall is forced.
		if(transform.position.y>=MAX_HEIGHT-50){
			controller.shakeCam(0.3f,0.1f);
			if(transform.position.y>=MAX_HEIGHT){
				stallTimer=Mathf.PI*2;
			}
		}
		
		if(recoverTime<=0){
			// The root transform is eased back level, so the visible pitch and bank come only from
			// model and subModel.
			euler.x=Mathf.LerpAngle(euler.x,0,0.1f);
			euler.z=Mathf.LerpAngle(euler.z,0,0.1f);
		}else{
			recoverTime-=Time.deltaTime;
		}
		
		// Heading change is scaled by |verticalAngle − 90| / 90, clamped to [0.01, 1]: level gives
		// 1, 45° down gives 0.5, and a climb clamps to 1.
		euler.y+=horizontalSpeed*Mathf.Clamp(Mathf.Abs(verticalAngle-90)/90,0.01f,1);
		
		if(onGround){
			if(speed>=topGroundSpeed){
				// On the ground, roll follows the turn only at top ground speed; otherwise it
				// decays by 10% per frame.
				rollAngle=turnRollAngleGroundMax*horizontalSpeed/turnSpeedGroundAngleMax;
			}else{
				rollAngle*=0.9f;
			}
		}else if(stallTimer<=0){
			rollAngle=Mathf.Lerp(rollAngle,turnRollAngleAirMax*horizontalSpeed/turnSpeedAirAngleMax,Time.deltaTime*3);
		}
		
		// On the ground with the nose not raised, pitch and roll are forced level.
		if(onGround && verticalAngle>=0)
		{
			rollAngle=0;
			verticalAngle=0;
		}
		
		// model carries the pitch and subModel carries the bank.
		Vector3 modelEuler=Vector3.right*(verticalAngle+backFlipValue);
		Vector3 subModelEuler=new Vector3(0,0,barrelRollValue-rollAngle);
		
		transform.rotation=Quaternion.Euler(euler);
		Quaternion mRot=Quaternion.Euler(modelEuler);
		model.localRotation=Quaternion.Lerp(model.localRotation,mRot,Time.deltaTime*10);
		
		Quaternion smRot=Quaternion.Euler(subModelEuler);

		
		if(onGround){
			subModel.localRotation=Quaternion.Lerp(subModel.localRotation,groundRot,Time.deltaTime*3);
		}else{
			subModel.localRotation=Quaternion.Lerp(subModel.localRotation,smRot,Time.deltaTime);
		}
		
		
		if(battleTimer>=0){
			battleTimer-=Time.deltaTime;
		
			// Counting stops once the timer is below zero, so the music refresh happens only at
			// the first crossing.
			if(battleTimer<=0){
				Main.instance.sun.updateMusic();
			}
		}
		
		
		//outbound check
		
		if(transform.position.x<=MIN_X)
		{
			// Crossing any map limit destroys the aircraft.
			kill();
		}
		else if(transform.position.x>=MAX_X)
		{
			kill();
		}
		else if(transform.position.z<=MIN_Z)
		{
			kill();
		}
		else if(transform.position.z>=MAX_Z)
		{
			kill();
		}
		
		// The warning is set when within 500 units of any horizontal limit.
		almostOutBound=false;
		if(transform.position.x<=MIN_X+500)
		{
			almostOutBound=true;
		}
		else if(transform.position.x>=MAX_X-500)
		{
			almostOutBound=true;
		}
		else if(transform.position.z<=MIN_Z+500)
		{
			almostOutBound=true;
		}
		else if(transform.position.z>=MAX_Z-500)
		{
			almostOutBound=true;
		}
		
		Main.instance.controls.outboundWarning.SetActive(almostOutBound);
	}
}
