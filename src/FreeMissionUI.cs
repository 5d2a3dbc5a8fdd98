/*
 * Builds a panel of three randomly generated free-mission choices of one type. generateMissions
 * clears the holder, then for each slot it clones the button prefab, asks one generator for a
 * cloned, inactive LandingMission, and parents the mission under the button and the button under
 * the holder. Delivery missions aim at a random ground point in a delivery area at least 1000
 * units across from the aircraft. Transport missions aim at a landing area other than the one the
 * aircraft is on. Emergency missions reuse either generator and overwrite its description from the
 * serialized string arrays.
 */
using UnityEngine;

public class FreeMissionUI : MonoBehaviour {

    public FreeMissionButton missionButton;
	public LandingMission baseLandingMission;
	public NormalCheckpoint normalCheckpoint;
	public FreeMission mission;
	public Transform holder;

    /// <summary>
    /// Names for emergency "Transport ..." descriptions; an entry is picked by index, so it needs
    /// at least one when that branch runs.
    /// </summary>
    [SerializeField]
    private string[] transportEmergencyPassengers;
    /// <summary>
    /// Items for emergency "Deliver ..." descriptions, picked the same way.
    /// </summary>
    [SerializeField]
    private string[] transportEmergencyItems;
    /// <summary>
    /// Objects for emergency "Locate ..." descriptions, picked the same way.
    /// </summary>
    [SerializeField]
    private string[] rescueObjects;
	// Use this for initialization
	void Start () {
	
	}

	public void generateMissions(FreeMission.FreeMissionType _type){
		gameObject.SetActive (true);

        // Counting down from childCount destroys every old button, whatever the order in which
        // Destroy takes effect.
        int i = holder.childCount;
        while (i > 0)
        {
            i--;
            Destroy(holder.GetChild(i).gameObject);
        }

		for(int n=0;n<3;n++){
			FreeMissionButton newButton = (FreeMissionButton) Instantiate(missionButton);
			switch(_type){
                case FreeMission.FreeMissionType.Transport:
					newButton.mission = generateTransportMission(newButton);
					newButton.icon.SetSprite(42);
					break;

				case FreeMission.FreeMissionType.Emergency:
					newButton.mission = generateEmergencyMission(newButton);
					newButton.icon.SetSprite(40);
					break;

				default:
					newButton.mission = generateDeliveryMission(newButton);
					newButton.icon.SetSprite(41);
					break;
			}
			newButton.mission.transform.SetParent(newButton.transform);
			newButton.transform.SetParent(holder);
			// Buttons stack downward in holder space at y 1.34, 0.34 and -0.66.
			newButton.transform.localPosition = new Vector3(0,1.34f-n,0);
		}
	}

	private MissionObject generateDeliveryMission(FreeMissionButton button){
		LandingMission newLandingMission = (LandingMission) Instantiate(baseLandingMission);
		newLandingMission.freeMission = mission;
		AreaData targetAreaData = null;
		bool found = false;
		Vector3 targetPos = Vector3.zero;
		while(!found){
			// Integer Random.Range excludes its maximum, so any index of deliveryAreas can be
			// picked.
			targetAreaData = Main.instance.gameHandler.deliveryAreas[Random.Range(0,Main.instance.gameHandler.deliveryAreas.Length)];
			// About one roll in ten swaps in a random sub-area, if the area has any.
			if(Random.value > 0.9f && targetAreaData.subArea.Length > 0){
				targetAreaData = targetAreaData.subArea[Random.Range(0,targetAreaData.subArea.Length)];
			}
			
			// The radius fraction is linear rather than square-rooted, so points bunch toward the
			// area centre.
			float dist = targetAreaData.radius * Random.value;
			float angle = Random.value * 3.14159f * 2;
			Vector3 offset = new Vector3(Mathf.Cos(angle)*dist, 0, Mathf.Sin(angle)*dist);
			targetPos = targetAreaData.transform.position + offset;
			
			// button.distance first gets the full 3D distance and is overwritten with the floored
			// horizontal value once a point is accepted.
			Vector3 distance = Aircraft.activeAircraft.transform.position - targetPos;
			button.distance = distance.magnitude;

			// The reward is re-rolled on every attempt; only the last roll is kept.
			newLandingMission.rewardStar1 = Random.Range(1100,3300);

			// Only horizontal distance counts: a point 600 east and 900 north gives 1081.7, so it
			// is accepted and the button shows 1081.
			distance.y = 0;
			if(distance.magnitude >= 1000){
				button.distance = Mathf.FloorToInt(distance.magnitude);
				found = true;
			}
		}

		// Casting down from 30000 puts the checkpoint on the first surface below; with no hit it
		// stays at that height.
		targetPos.y = 30000;
		RaycastHit hit;
		if(Physics.Raycast(targetPos, Vector3.down, out hit, float.MaxValue)){
			targetPos = hit.point;
		}

		NormalCheckpoint newCheckpoint = (NormalCheckpoint) Instantiate(normalCheckpoint, targetPos, Quaternion.identity);
		newLandingMission.checkpoints.Add(newCheckpoint);
		newCheckpoint.transform.SetParent(newLandingMission.transform);

		// The mission stays inactive until it is chosen.
		newLandingMission.gameObject.SetActive(false);
		newLandingMission.missionDesc = "Deliver " + targetAreaData.deliveryItemName[Random.Range(0,targetAreaData.deliveryItemName.Length)] + " to " + targetAreaData.AreaName;

		return newLandingMission;
	}

	private MissionObject generateTransportMission(FreeMissionButton button){
		LandingMission newLandingMission = (LandingMission) Instantiate(baseLandingMission);
		newLandingMission.freeMission = mission;
		LandingArea targetArea = Main.instance.gameHandler.landingAreas[Random.Range(0,Main.instance.gameHandler.landingAreas.Length)];
		string targetID = targetArea.areaID;
		// Re-rolls until the area ID differs from the aircraft's current landing area, so that
		// area must be set.
		while(targetID == Aircraft.activeAircraft.currentLandArea.areaID){
			targetArea = Main.instance.gameHandler.landingAreas[Random.Range(0,Main.instance.gameHandler.landingAreas.Length)];
			targetID = targetArea.areaID;
		}

		newLandingMission.destinationID = targetID;
		newLandingMission.target = targetArea;
		newLandingMission.missionDesc = "Transport passengers to " + targetArea.areaName;
		// Seat need runs from 2 to the aircraft's seats inclusive: with 4 seats it is 2, 3 or 4.
		newLandingMission.seatRequirement = Random.Range(2,Aircraft.activeAircraft.seats+1);

		// 30% of the time the seat need ignores the aircraft: 9% of all rolls give 2 to 599, 21%
		// give 2 to 9.
		if(Random.value < 0.3f){
			if(Random.value < 0.3f){
				newLandingMission.seatRequirement = Random.Range(2,600);
			}else{
				newLandingMission.seatRequirement = Random.Range(2,10);
			}
		}
		
		// Distance runs between the two areas' spawn points, not from the aircraft itself.
		Vector3 distance = targetArea.spawnPoint.transform.position - Aircraft.activeAircraft.currentLandArea.spawnPoint.transform.position;
		button.distance = Mathf.FloorToInt(distance.magnitude);
		newLandingMission.rewardStar1 = Random.Range(1100,3300);
		newLandingMission.gameObject.SetActive(false);
		return newLandingMission;
	}

	private MissionObject generateEmergencyMission(FreeMissionButton button){
		MissionObject missionTarget;
		// Overall split: 25% item delivery to a landing area, 25% passenger transport, 50% locate
		// at a delivery point.
		if(Random.value < 0.5f){
			missionTarget = generateTransportMission(button);
			if(Random.value < 0.5f){
				missionTarget.rewardStar1 = Random.Range(1100,3300);
				// Zero seats turns the transport into an item delivery.
				missionTarget.seatRequirement = 0;
				missionTarget.missionDesc = "Deliver " + transportEmergencyItems[Random.Range(0,transportEmergencyItems.Length)];
			}else{
				missionTarget.missionDesc = "Transport " + transportEmergencyPassengers[Random.Range(0,transportEmergencyPassengers.Length)];
			}
		}else{
			missionTarget = generateDeliveryMission(button);
			missionTarget.missionDesc = "Locate " + rescueObjects[Random.Range(0,rescueObjects.Length)];
		}
		return missionTarget;
	}

	/// <summary>
	/// Gives control back to the aircraft and restarts it before hiding the panel.
	/// </summary>
	private void backToWorld(){
		Aircraft.activeAircraft.toggleControl(true);
		Aircraft.activeAircraft.forceStart();
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
