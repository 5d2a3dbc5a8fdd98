/*
 * Holds the mission types, spawn point, ID and display name of a landing area, and tags its object
 * "Landing" at start.
 */
using UnityEngine;

public class LandingArea : MonoBehaviour {

    public FreeMission.FreeMissionType[] missionTypeList;
    public FreeMission.FreeMissionType missionType;

    public Transform spawnPoint;

    public string areaID ="Unique Airport ID" ;
    public string areaName = "Airport";

    void Start() {
        tag = "Landing";
    }

    void Update() {

    }
}
