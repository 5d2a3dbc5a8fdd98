using UnityEngine;

/// <summary>
/// This class handles information related to aircraft selectin screne. Owns references to aircraft and weapon - UI representations and their respective real instances
/// </summary>
public class HangarHandler : MonoBehaviour
{
	/// <summary>
	/// Represents the airplane sets we are going to contain for different missions. 
	/// Each mission will have different set of aircraft and weapon sets.
	/// </summary>
	public enum AircraftSet
	{
		All,Dogfight,Water,CropDuster,PassengerSmall,PassengerLarge,Racing,Cargo,Formation,MilitaryCargo,Custom,jet
	}

	/// <summary>
	/// Represents the weapon sets we are going to contain for different missions. 
	/// Each mission will have different set of weapons and aircraft sets.
	/// </summary>
	public enum WeaponSet
	{
		None, Bomb,DogFight,Water,Flares,Fish,Supply,Homing
	}

	/// <summary>
	/// A very generic list of general purpose aircrafts
	/// </summary>
	public ShopItemAircraft[] aircraftsAll;

	/// <summary>
	/// List of aircrafts that are used for Crop Duster Events
	/// </summary>
	public ShopItemAircraft[] cropAircrafts;

	/// <summary>
	/// List of aircrafts that can carry small amounts of passengers
	/// </summary>
	public ShopItemAircraft[] passengerSmallAircrafts;

	/// <summary>
	/// List of aircrafts that can carry large amounts of passengers
	/// </summary>
	public ShopItemAircraft[] passengerLargeAircrafts;

	/// <summary>
	/// List of aircrafts that are used for combat missions
	/// </summary>
	public ShopItemAircraft[] attackAircrafts;

	/// <summary>
	/// List of aircrafts that can land on water
	/// </summary>
	public ShopItemAircraft[] waterAircrafts;

	/// <summary>
	/// List of aircrafts that can carry very heavy cargo loads
	/// </summary>
	public ShopItemAircraft[] cargoAircrafts;

	/// <summary>
	/// List of aircrafts that can carry military grade cargo loads
	/// </summary>
	public ShopItemAircraft[] cargoMilitaryAircrafts;

	/// <summary>
	/// List of aircrafts that can compete in racing events
	/// </summary>
	public ShopItemAircraft[] racingAircrafts;

	/// <summary>
	/// List of aircrafts that can fly as a formation, and follow the aircraft in the air and land on carrier ships.
	/// </summary>
	public ShopItemAircraft[] formationAircrafts;

	/// <summary>
	/// A list of jet aircrafts for crafts that can fire Homing Rockets
	/// </summary>
	public ShopItemAircraft[] jetAircrafts;

	private ShopItemWeapon[] weaponNone;

	public ShopItemWeapon[] homingWeapon;
	public ShopItemWeapon[] weaponBomb;
	public ShopItemWeapon[] weaponDogFight;
	public ShopItemWeapon[] weaponsWater;
	public ShopItemWeapon[] weaponFlares;
	public ShopItemWeapon[] weaponFish;
	public ShopItemWeapon[] weaponSupply;

	private ShopItemAircraft[] aircrafts;
	private ShopItemWeapon[] weapons;

	public Transform cameraPos;

	private ShopItemAircraft selectedAircraft;
	private ShopItemWeapon selectedWeapon;

	public ShopItemAircraft activeAircraft;
	public ShopItemWeapon activeWeapon;
	private ShopItemWeapon[] availableWeapon;

	public GameObject[] destroyAble;

	[SerializeField]
	private Transform hangar;

	[SerializeField]
	private Transform photoBomber;

	[SerializeField]
	private Transform cornerPosition;

	/// <summary>
	/// Whenever we can scroll left, right on the display board
	/// </summary>
	public bool canChangePlane = true;

	/// <summary>
	/// Contains all runtime generated aircraft select buttons
	/// </summary>
	public AircraftSelectButton[] aircraftButtons;

	/// <summary>
	/// A timer used by pushback animation happening on the decorative aircraft on the hangar (back-right corner of the room)
	/// </summary>
	public float photoBomberTimer;

	private Vector3 photoBomberShow;
	private Vector3 photoBomberHide; 

	private float distance = 30f;
	private float cameraClamp = -85f;

	private float vertSpeed;
	private float vert;
	private float hori;

	private float camDistance = 80f;

	private Vector3 firstPos;

	private MissionObject.MissionType resumeGameMode;

	void Start()
	{
		// The hangar is moved far along X, apparently to keep it clear of the game map.
		hangar.position = Vector3.right * 1500f;
		photoBomberShow = photoBomber.localPosition;
		// The hidden position is 3 units below the shown one along the decorative plane's own up
		// axis.
		photoBomberHide = photoBomberShow - photoBomber.up * 3f;
		photoBomber.localPosition = photoBomberHide;
	}
	/// <summary>
	/// Initialize hangar, and display aircraft buttons according to mission enum provided
	/// </summary>
	public void initPlaneChooser()
	{
		// AircraftSet.All and any value not listed use aircraftsAll, so a new enum value needs its
		// own case here or it silently gets the general list.
		switch (Main.instance.activeMission.ValidAircrafts) {
		case AircraftSet.All:
		default:
			aircrafts = aircraftsAll;
			break;
		case AircraftSet.PassengerSmall:
			aircrafts = passengerSmallAircrafts;
			break;
		case AircraftSet.CropDuster:
			aircrafts = cropAircrafts;
			break;
		case AircraftSet.Dogfight:
			aircrafts = attackAircrafts;
			break;
		case AircraftSet.Water:
			aircrafts = waterAircrafts;
			break;
		case AircraftSet.Cargo:
			aircrafts = cargoAircrafts;
			break;
		case AircraftSet.MilitaryCargo:
			aircrafts = cargoMilitaryAircrafts;
			break;
		case AircraftSet.Racing:
			aircrafts = racingAircrafts;
			break;
		case AircraftSet.Formation:
			aircrafts = formationAircrafts;
			break;
		case AircraftSet.PassengerLarge:
			aircrafts = passengerLargeAircrafts;
			break;
		case AircraftSet.Custom:
			// Custom takes its list from the mission itself instead of the hangar's inspector
			// arrays.
			aircrafts = Main.instance.activeMission.customAircrafts;
			break;
		case AircraftSet.jet:
			aircrafts = jetAircrafts;
			break;
		}

		int all = Main.instance.hangarUI.temp.childCount;
		// Old buttons are removed from the last child down. Destroy is deferred to the end of the
		// frame, so they still sit in temp until then.
		while (all > 0) {
			all--;
			Destroy (Main.instance.hangarUI.temp.GetChild (all).gameObject);
		}
		Main.instance.hangarUI.aircraftButtonHolder.transform.localPosition = Vector3.zero;
		float div = 2.5f;
		// Each button takes 2.5 units. The scroll limit is count times 2.5; 4 aircraft give 10.
		Main.instance.hangarUI.rightLimit = aircrafts.Length * div;
		aircraftButtons = new AircraftSelectButton[aircrafts.Length];

		for(int i=0; i<aircrafts.Length ; i++){
			AircraftSelectButton ab = (AircraftSelectButton)Instantiate(Main.instance.hangarUI.aircraftButton);
			ab.shopItem = aircrafts[i];
			aircraftButtons[i] = ab;
			ab.transform.SetParent(Main.instance.hangarUI.temp);
			// Buttons are centred in their slots, so button i sits at i*2.5+1.25: 1.25, 3.75, and
			// so on.
			ab.transform.localPosition = Vector3.right * (i * div + div / 2);
			// activeAircraft must already exist, from an earlier refreshPlane, or this dereference
			// fails on the first call.
			if(ab.shopItem.itemID == activeAircraft.itemID){
				Vector3 pos = ab.transform.localPosition;
				// z = -1 places the selection bracket in front of the button.
				pos.z = -1;
				Main.instance.hangarUI.selected.transform.localPosition = pos;
			}
			if(i == 0) {
				firstPos = ab.transform.localPosition;
				firstPos.z = -1f;
			}
		}
		Main.instance.gameHandler.selectedAircraftWeapon = null;
		Main.instance.hangarUI.updateScroll();
		Main.instance.hangarUI.updateScreen();
		switch (Main.instance.activeMission.ValidWeapons) {
		// weaponNone is private and never assigned, so the None set leaves weapons null. init
		// treats that as no weapon.
		case WeaponSet.None:
			weapons = weaponNone;
			break;
		case WeaponSet.Bomb:
			weapons = weaponBomb;
			break;
		case WeaponSet.DogFight:
			weapons = weaponDogFight;
			break;
		case WeaponSet.Water:
			weapons = weaponsWater;
			break;
		case WeaponSet.Flares:
			weapons = weaponFlares;
			break;
		case WeaponSet.Fish:
			weapons = weaponFish;
			break;
		case WeaponSet.Supply:
			weapons = weaponSupply;
			break;
		case WeaponSet.Homing:
			weapons = homingWeapon;
			break;
		}
		// init runs last because it checks the current selections against the lists chosen above.
		init();
	}

	/// <summary>
	/// Marks the game as resumable, so GameHandler keeps the previous state when the game is entered again
	/// </summary>
	public void hangarResumeAble(){
		Main.instance.gameHandler.resume = true;
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void init () {
		// With no selection yet, the fallback is aircraftsAll[0] even when the mission's list does
		// not contain it.
		if (selectedAircraft == null || aircrafts == null) {
			selectedAircraft = aircraftsAll [0];
			Main.instance.hangarUI.selected.transform.localPosition = firstPos;
		} else {
			bool exist = false;
			for (int i = 0; i < aircrafts.Length; i++) {
				if (aircrafts [i].itemID == selectedAircraft.itemID) {
					exist = true;
					break;
				}
			}
			if (!exist) {
				// If the previous plane is not allowed in this mission, the first allowed one is
				// chosen. This assumes the list is not empty.
				selectedAircraft = aircrafts [0];
				Main.instance.hangarUI.selected.transform.localPosition = firstPos;
			}
		}

		if (weapons == null || weapons.Length == 0) {
			selectedWeapon = null;
		} else if (selectedWeapon == null) {
			selectedWeapon = weapons [0];
		} else {
			bool exist = false;
			for (int i = 0; i < weapons.Length; i++) {
				if (weapons [i].itemID == selectedWeapon.itemID) {
					exist = true;
					break;
				}
			}
			if (!exist) {
				selectedWeapon = weapons [0];
			}
		}
		gameObject.SetActive (true);
		RenderSettings.ambientLight = Color.grey;
		refreshScreen (selectedAircraft, selectedWeapon); 
	}
	
	#region Plane management
	/// <summary>
	/// The previous weapon instance is always destroyed first, so at most one hangar weapon exists.
	/// activeWeapon is not cleared when wep is null.
	/// </summary>
	private void refreshWeapon (ShopItemWeapon wep)
	{
		if (activeWeapon != null)
			Destroy (activeWeapon.gameObject);
		selectedWeapon = wep;
		
		if (wep == null) {
			// The weapon's display part is toggled on the current activeAircraft, so refreshPlane
			// has to run before this method.
			activeAircraft.display.bottomFire.gameObject.SetActive (false);
		}else{
			selectedWeapon = wep;
			activeWeapon = Instantiate(wep);
			activeWeapon.transform.SetParent(transform);
			
			activeAircraft.display.bottomFire.gameObject.SetActive (true);
		}
	}
	public void refreshPlane (ShopItemAircraft plane)
	{
		if (activeAircraft != null)
			Destroy (activeAircraft.gameObject);

		if (plane != null) {
			selectedAircraft = plane;
			activeAircraft = Instantiate(plane);
			activeAircraft.transform.SetParent(hangar);
			activeAircraft.transform.localPosition = Vector3.zero;
			activeAircraft.transform.localRotation = Quaternion.identity;

			// Each aircraft sets its own camera distance and lowest pitch; Update eases the camera
			// toward them.
			distance = activeAircraft.cameraDistance;
			cameraClamp = activeAircraft.cameraClamp;

			Main.instance.hangarUI.updateScreen();
		}
	}
	private void refreshScreen (ShopItemAircraft plane, ShopItemWeapon wep)
	{
		refreshPlane (plane);
		refreshWeapon (wep);
	}

	/// <summary>
	/// Confirms plane selection. At this point we are cloning the active representations of the aircraft and weapons to form a game ready aircraft. 
	/// </summary>
	public void selectPlane ()
	{
		if (activeAircraft.unlocked) {
			Main.instance.gameHandler.selectedAircraft = activeAircraft.aircraft.GetComponent<AirplaneControl>();
			// No weapon is allowed. A locked weapon blocks the start, even when the plane is
			// unlocked.
			if (activeWeapon == null) {
			} else if (activeWeapon.unlocked) {
				Main.instance.gameHandler.selectedAircraftWeapon = activeWeapon.weapon;
			} else {
				return;
			}
			Main.instance.initGame ();
		}

	}
	#endregion

	/// <summary>
	/// Animates the decorative aircraft and updates the orbiting hangar camera from touch input
	/// </summary>
	void Update ()
	{
		if (photoBomberTimer > 0) {
			// While the timer runs, the decorative plane eases toward its shown position; after
			// that it sinks back out of view.
			photoBomber.localPosition = Vector3.Lerp(photoBomber.localPosition, photoBomberShow, Time.deltaTime * 6);
			photoBomberTimer -= Time.deltaTime;
		}
		else {
			photoBomber.localPosition = Vector3.Lerp(photoBomber.localPosition, photoBomberHide, Time.deltaTime * 7);
		}

		canChangePlane = true;
		if (Input.touchCount > 0) { 
			int a = Input.touchCount; 
			while (a > 0) { 
				a--; 
				Touch touch = Input.touches [a]; 
				if (touch.phase == TouchPhase.Moved) { 
					// Only drags on the upper 70% of the screen orbit the camera. The lower strip
					// belongs to the button scroller in HangarUI.
					if (touch.position.y > Screen.height * 0.3f) {
						// The two negative factors cancel, so this is deltaX*dt*20. A turn of one
						// degree or more per frame blocks plane changes for that frame.
						hori = -1 * touch.deltaPosition.x * Time.deltaTime * -20; 
						vertSpeed = touch.deltaPosition.y * Time.deltaTime * 20; 
						if (Mathf.Abs (hori) >= 1.0f) {
							canChangePlane = false; 
						}
					}
				} else {
					// Reading stops at the first touch from the last index down that is not
					// moving.
					break;
				}
			} 
		} else { 
			// With no touch, the camera drifts into a slow spin of about dt degrees per frame and
			// the pitch returns toward -15.
			hori = Mathf.MoveTowards (hori, Time.deltaTime, Time.deltaTime * 10); 
			vert = Mathf.MoveTowards (vert, -15,Time.deltaTime); 
			vertSpeed *= 0.9f; 
		}
		// Pitch stays between the aircraft's cameraClamp and -5 degrees, so the camera never goes
		// level with or below the plane.
		vert = Mathf.Clamp (vert + vertSpeed, cameraClamp, -5); 
		Vector3 rot = cameraPos.eulerAngles;
		rot.x = vert;
		rot.y += hori;
		cameraPos.rotation = Quaternion.Euler (rot);

		if (camDistance > distance) {
			// Zooming in eases slowly; zooming out snaps 35% of the way each frame.
			camDistance = Mathf.Lerp (camDistance, distance, Time.deltaTime);
		} else {
			camDistance = Mathf.Lerp (camDistance, distance, 0.35f);
		}

		// The camera sits camDistance along the pivot's forward axis and looks back at the pivot.
		Vector3 camPos = cameraPos.position + cameraPos.forward * camDistance; 
		Main.instance.cam.transform.position = camPos;
		Main.instance.cam.transform.LookAt(cameraPos.position); 
	}

	void FixedUpdate () 
	{
	}
}
