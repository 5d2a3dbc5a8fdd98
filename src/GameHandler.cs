using UnityEngine;
using System.Collections.Generic;

public class GameHandler : MonoBehaviour
{
	/// <summary>
	/// Holds the game finishing state. This variable is static to give acces to monobehaviour class from elsewhere, to halt gameplay
	/// </summary>
	public static bool gameFinished = false;

	/// <summary>
	/// Reference to the player controlled aircraft
	/// </summary>
	public AirplaneControl selectedAircraft;

	/// <summary>
	/// Reference to the player controlled skydiver
	/// </summary>
	public SkyDiverControl selectedSkyDiver;

	/// <summary>
	/// Represents the weapon instance attached to selected aircraft
	/// </summary>
	public Weapon selectedAircraftWeapon;

	/// <summary>
	/// Represents the weapon instance. UNUSED
	/// </summary>
	public Weapon selectedSkyDiverWeapon;

	/// <summary>
	/// Reference to the aircraft that's active in the game
	/// </summary>
	public AirplaneControl airplane;

	/// <summary>
	/// Reference to the skydiver control active in the game.
	/// </summary>
	public SkyDiverControl skyDiver;

	/// <summary>
	/// The active mission.
	/// </summary>
	public MissionObject activeMission;

	/// <summary>
	/// Holds all landingarea references in our scene, all free aerea holds several predefined landing positions.
	/// </summary>
	public LandingArea[] landingAreas;

	/// <summary>
	/// Represents formation data for our formation missions
	/// </summary>
	public FormationData[] formations;

	/// <summary>
	/// The clouds. UNUSED
	/// </summary>
	public GameObject cloud;

	/// <summary>
	/// Reference to the sun handler
	/// </summary>
	public SunHandler sun;

	/// <summary>
	/// The map.
	/// </summary>
	public Transform map;

	/// <summary>
	/// Horizon ring reference.
	/// </summary>
	public Transform horizon;

	/// <summary>
	/// Water splash particle effect for water aircrafts and weapons
	/// </summary>
	public ParticleSystem waterSplash;
	/// <summary>
	/// Data containing spasecific areas for different kind of missions
	/// </summary>
	public AreaData[] emergencyAreas,deliveryAreas;

	/// <summary>
	/// When true we will use the previous states when entering the game
	/// </summary>
	public bool resume;
	
	/// <summary>
	/// Whenever we are paused
	/// </summary>
	public bool isPaused;
	private bool stuntModePause;

	/// <summary>
	/// List of gameobjects that are set to destroy right after we finish a level, to preventfloating exploded debris and scattered planes in high speed chase missions
	/// </summary>
	public GameObject[] destroyAble;

	[SerializeField]
	private float maxHeight;
	
	[SerializeField]
	private Vector2 pointA, pointB;

	/// <summary>
	/// True when we started flying and hitting the gas (and triggered the airplane's engine start)
	/// </summary>
	public bool gameStarted;
	/// <summary>
	/// A generic timer used for different kind of missions
	/// </summary>
	public float gameTimer;

	void Start()
	{
		// Flight bounds are copied into static fields on Aircraft, so the last GameHandler to run
		// Start sets the limits for every aircraft.
		Aircraft.MAX_HEIGHT = maxHeight;
		// Min and max are taken per axis, so pointA and pointB may be any two opposite corners of
		// the area.
		Aircraft.MIN_X = Mathf.Min(pointA.x, pointB.x);
		Aircraft.MAX_X = Mathf.Max(pointA.x, pointB.x);
		// The Vector2 y component maps to world Z, matching the gizmo box drawn below.
		Aircraft.MIN_Z = Mathf.Min(pointA.y, pointB.y);
		Aircraft.MAX_Z = Mathf.Max(pointA.y, pointB.y);
	}

	void Awake()
	{
		// Landing areas are collected from children in Awake, before any Start, so getlandingArea
		// works from the first frame on.
		landingAreas = transform.GetComponentsInChildren<LandingArea>();
	}

	void OnDrawGizmos()
	{
		Vector2 grounds = pointB - pointA;
		// The box sits on the ground plane, with its centre half of maxHeight up. For corners
		// (0,0) and (100,200) with maxHeight 50, the centre is (50,25,100).
		Vector3 midPoint = new Vector3(pointA.x + grounds.x / 2, maxHeight / 2, pointA.y + grounds.y / 2);
		Vector3 sizes = new Vector3(grounds.x, maxHeight, grounds.y);
		Gizmos.DrawWireCube(midPoint, sizes);
	}

	/// <summary>
	/// Find a landing area reference with given string id.
	/// </summary>
	/// <returns>The landing area.</returns>
	/// <param name="landingAreaID">ID field of the landing area we are looking for.</param>
	public LandingArea getlandingArea(string landingAreaID)
	{
		// Linear search on areaID; the first match wins when IDs repeat, and null comes back when
		// nothing matches.
		foreach (LandingArea la in landingAreas) {
			if (la.areaID == landingAreaID) {
				return la;
			}
		}
		return null;
	}

	/// <summary>
	/// Marks the gem of the active mission as collected
	/// </summary>
	public void gemCollected() {
		activeMission.collectGem = true;
	}

	/// <summary>
	/// Init the game by mission selecion. We don't have a hard dependency betwen missions and game initiliazation values, that's why this method is so big. Since missions are quite different, we cannot have generic cases.
	/// </summary>
	public void init()
	{
		gameFinished = false;
		isPaused = false;
		stuntModePause = false;
		gameStarted = false;
		Main.instance.controls.clearTempUI();
		// The previous aircraft's pose and landing area are captured before the old instances are
		// destroyed below, because a free flight resume needs them afterwards.
		Vector3 lastPos = Vector3.zero;
		Quaternion lastRot = Quaternion.identity;
		LandingArea lastArea = null;
		if (Aircraft.activeAircraft != null) {
			lastPos = Aircraft.activeAircraft.transform.position;
			lastRot = Aircraft.activeAircraft.transform.rotation;
			lastArea = Aircraft.activeAircraft.currentLandArea;
		}
		if (selectedSkyDiver != null) {
			if(skyDiver != null) Destroy(skyDiver.gameObject);
			skyDiver = Instantiate(selectedSkyDiver);
			skyDiver.transform.SetParent(transform);
		}
		// With no aircraft selected, the skydiver's own aircraft becomes the active one, so
		// selectedSkyDiver must be set in that case or skyDiver is null here.
		if (selectedAircraft == null) {
			Aircraft.activeAircraft = skyDiver.aircraft;
		}
		else {
			if(airplane != null) Destroy(airplane.gameObject);
			airplane = Instantiate(selectedAircraft);
			airplane.transform.SetParent(transform);
			Aircraft.activeAircraft = airplane.aircraft;
		}
		Main.instance.cam.enabled = true;
		Main.instance.sun.sun.gameObject.SetActive(true);
		Main.instance.sun.moon.gameObject.SetActive(true);

		bool newMission = true;

		// Only free flight missions can resume; every other mode, or a missing mission, always
		// builds a fresh mission.
		if(activeMission && resume && activeMission.gameMode == MissionObject.MissionType.FreeFlight){
			Aircraft.activeAircraft.currentLandArea = lastArea;
			activeMission.gameResume();
			newMission = false;
		}
		if(newMission){
			if(activeMission != null) {
				// The old mission is deactivated before Destroy because Destroy only takes effect
				// at the end of the frame. Its free mission object is destroyed separately.
				activeMission.gameObject.SetActive(false);
				if(activeMission.freeMission != null) Destroy(activeMission.freeMission.gameObject);
				Destroy(activeMission.gameObject);
			}
			activeMission = Instantiate(Main.instance.activeMission);
			activeMission.transform.SetParent(transform);
			// The new mission stays disabled here; startGame later calls MissionStarted on it.
			activeMission.enabled = false;
			activeMission.init();

			// The plane stays hidden until startGame activates the active aircraft.
			if(airplane != null) airplane.gameObject.SetActive(false);
			Main.instance.premission.init();
		}

		if (activeMission.gameMode == MissionObject.MissionType.FreeFlight) {
			// Free flight starts the timer negative by the mission's star1 value, so it reaches
			// zero when that much time has passed. With star1 = 120 it starts at -120.
			gameTimer = -GameData.star1 [activeMission.missionID];
		} else {
			gameTimer = 0;
		}
		// The resume flag is consumed on every init, so it only affects the very next entry into
		// the game.
		resume = false;
		Main.instance.controls.landingButton.gameObject.SetActive(!Aircraft.activeAircraft.fixedWheel);
		if(skyDiver != null) skyDiver.gameObject.SetActive(false);

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Toggles the pause screen. If it was off, turn it on and suspend game timer updates. In stunt mode with a network role only the pause menu is toggled and the game keeps running.
	/// </summary>
	public void togglePause()
	{
		// In stunt mode with a network role the shared session cannot stop, so only the menu
		// toggles. isPaused stays false there and the timer keeps running.
		if (activeMission.gameMode == MissionObject.MissionType.StuntMode && ServerManager.targetRole != ServerManager.Roles.None) {
			stuntModePause = !stuntModePause;
			Main.instance.controls.gameObject.SetActive(!stuntModePause);
			Main.instance.pauseMenu.SetActive(stuntModePause);
		} else {
			isPaused = !isPaused;
			if (isPaused) {
				// Engine audio is stopped and started explicitly because it plays regardless of
				// game state.
				Aircraft.activeAircraft.engineAudio.Stop ();
			}
			else {
				Aircraft.activeAircraft.engineAudio.Play ();
			}
			Main.instance.controls.gameObject.SetActive(!isPaused);
			Main.instance.pauseMenu.SetActive(isPaused);
		}
	}

	/// <summary>
	/// Sets the game state to "playing" and show gameplay UI, and initializes the aircraft's controller.
	/// </summary>
	public void startGame ()
	{
		gameStarted = true;
		// Both pause flags are cleared so a pause left open from the previous run cannot carry
		// over.
		isPaused = stuntModePause = false;
		Main.instance.controls.init();
		activeMission.MissionStarted();
		Aircraft.activeAircraft.gameObject.SetActive(true);
		Aircraft.activeAircraft.controller.init();
	}

	void Update ()
	{
		// The timer uses unscaled time, so it is not affected by Time.timeScale. It stops once
		// armor reaches zero or the game finishes.
		if (gameStarted && !gameFinished && !isPaused && Aircraft.activeAircraft.armor > 0) {
			gameTimer += Time.unscaledDeltaTime;
		}
	}
}
