/*
 * Mirrors one player's aircraft over Unity's legacy network. On the owning side it copies the
 * active aircraft's pose each frame, sends pose and unscaled time through OnSerializeNetworkView,
 * and announces plane and player IDs by buffered RPC once connected. On other sides, received
 * samples queue in three parallel lists, and Update takes them in order and interpolates between
 * them. UpdatePlaneID builds a model without colliders and adds lock and radar markers. The object
 * destroys itself whenever ServerManager.Connected is false.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;

public class PlayerViaNet : MonoBehaviour
{
	public NetworkView netView;
	public NetworkPlayer player;
	public bool isMine;
	private string planeID = "None" ;
	private string playerID = string.Empty;
	/// <summary>
	/// A queued sample becomes the next target only if its gap from the previous target lies
	/// strictly between minDeltaTime and maxDeltaTime and fewer than capDataCount samples remain.
	/// </summary>
	private const float minDeltaTime = .2f;
	private const float maxDeltaTime = 1f;
	private const int capDataCount = 5;
	private List<Vector3> positions = new List<Vector3>();
	private List<Quaternion> rotations = new List<Quaternion>();
	private List<float> timestamps = new List<float>();

	Vector3 initPos;
	Quaternion initRot;
	Vector3 targetPos;
	Quaternion targetRot;
	float prevTimestamp;
	float deltaTime;
	float timer;
	LockObject lockObj;
	RadarObject radar;
	bool needUpdateRenderer;
	GameObject activeObject;
	bool startedUpdate;
	void Start()
	{
		netView.stateSynchronization = NetworkStateSynchronization.Unreliable;
		if (isMine && Aircraft.activeAircraft != null)
		{
			playerID = GameData.username;
			planeID = Aircraft.activeAircraft.aircraftName;
			needUpdateRenderer = true;
		}
	}
	public void setup(NetworkPlayer p)
	{
		player = p;
		isMine = player.ipAddress == Network.player.ipAddress;

		initPos = transform.position;
		initRot = transform.rotation;
	}

	[RPC]
	private void requestUpdateID(string planeID, string playerID)
	{
		this.playerID = playerID;
		if(this.planeID == planeID) 
		{
			if(lockObj != null) {
				lockObj.Name.text = playerID;
			}
		}
		else {
			needUpdateRenderer = true;
			this.planeID = planeID;
		}
	}

	[RPC]
	private void UpdatePlaneID(string planeID, string playerID)
	{
		if(isMine) {
			name = playerID;
		} else {

			this.planeID = planeID;
			name = playerID;

			if(activeObject != null)
				Destroy(activeObject);

			// Copies the first hangar aircraft with a matching name; with no match, no model
			// exists and the markers are left as they were.
			foreach(ShopItemAircraft a in Main.instance.hangarHandler.aircraftsAll) {
				if(a.aircraft.aircraftName == planeID) {
					activeObject = (GameObject)Instantiate(a.aircraft.subModel.gameObject);
					activeObject.transform.SetParent(transform);
					activeObject.transform.localPosition = Vector3.zero;
					activeObject.transform.localRotation = Quaternion.identity;

					Collider[] colliders = activeObject.GetComponentsInChildren<Collider>();
					foreach(Collider c in colliders)
						Destroy(c);

					// GetComponentsInChildren also returns the root, so the root is visited twice;
					// setting autoTurn a second time has no further effect.
					List<Transform> ts = new List<Transform>();
					ts.Add(activeObject.transform);
					ts.AddRange(activeObject.GetComponentsInChildren<Transform>());

					foreach(Transform t in ts) {
						Propeller[] ps= t.GetComponents<Propeller>();
						foreach(Propeller p in ps)
							p.autoTurn = true;
					}

					break;
				}
			}

			if(activeObject != null) {
				if(lockObj == null) {
					lockObj = Main.instance.controls.addLockObject(activeObject.transform, planeID);
					lockObj.bendObject = true;
					lockObj.displayDistance = 50000;
					lockObj.Name.text = playerID;
				}
				lockObj.target = activeObject.transform;

				if(radar == null) {
					radar = Main.instance.controls.addRadarObject(activeObject.transform, RadarObject.radarIcon.PointGreen);
					radar.important = true;
				}
				radar.target = activeObject.transform;
			}
		}
	}

	void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		Vector3 pos = transform.position;
		Quaternion rot = transform.rotation;
		// On receipt only the gaps between timestamps are used, so the sender's clock need not
		// match the receiver's.
		float timestamp = Time.unscaledTime;

		if(stream.isWriting) { // this is called localy
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			stream.Serialize(ref timestamp);

		}
		else { // called remotely

			//receive data
			stream.Serialize(ref pos);
			stream.Serialize(ref rot);
			stream.Serialize(ref timestamp);

			positions.Add(pos);
			rotations.Add(rot);
			timestamps.Add(timestamp);

		}
	}

	void Update () {

		if(isMine) {
			if(needUpdateRenderer && ServerManager.Connected) {
				netView.RPC("requestUpdateID", RPCMode.AllBuffered, planeID, playerID);
				needUpdateRenderer = false;
			}

			if(Aircraft.activeAircraft != null) {
				transform.position = Aircraft.activeAircraft.subModel.transform.position;
				transform.rotation = Aircraft.activeAircraft.subModel.transform.rotation;
			}
		}
		else {

			if(needUpdateRenderer) {
				UpdatePlaneID(planeID, playerID);
				needUpdateRenderer = false;
			}



			if(startedUpdate) {
				if(timer >= deltaTime) {
					bool isDone = false;
					int c = 0;
					// c stays 0 and each examined sample is removed, so this walks the queue from
					// its head. Rejected samples are dropped: with 6 queued, the first two are
					// discarded by the count rule even if their gap fits. An empty queue stops
					// playback until enough samples arrive again.
					while(!isDone) {
						if(c >= timestamps.Count) {
							startedUpdate = false;
							isDone = true;
						}
						else {
							initPos = transform.position;
							initRot = transform.rotation;

							// For example, with prevTimestamp 10.0 and a sample at 10.5, deltaTime is
							// 0.5, which falls inside the 0.2 to 1 window.
							deltaTime = timestamps[c] - prevTimestamp;
							isDone |= (deltaTime > minDeltaTime && deltaTime < maxDeltaTime && timestamps.Count - c <capDataCount);
							if(isDone) {
								targetPos = positions[c];
								targetRot = rotations[c];
								prevTimestamp = timestamps[c];
							}

							positions.RemoveAt(c);
							rotations.RemoveAt(c);
							timestamps.RemoveAt(c);
							timer = 0;
						}
					}
				}

				// perc is taken before the timer advances, and Lerp clamps it to 1, so the object
				// rests on the target once deltaTime has passed. For example, a deltaTime of 0.5
				// and a timer of 0.25 give the midpoint.
				float perc = timer / deltaTime;
				timer += Time.unscaledDeltaTime;
				transform.position = Vector3.Lerp(initPos, targetPos, perc);
				transform.rotation = Quaternion.Lerp(initRot, targetRot, perc);
			}
			else {
				// Playback starts only once two or more samples span more than minDeltaTime. The
				// first sample is snapped to, and setting timer equal to deltaTime makes the next
				// frame pick a new target at once.
				if(timestamps.Count > 1 && timestamps[timestamps.Count - 1] - timestamps[0] > minDeltaTime) {
					deltaTime = timer = 1f;
					transform.position = targetPos = initPos = positions[0];
					transform.rotation = targetRot = initRot = rotations[0];

					prevTimestamp =  timestamps[0];

					positions.RemoveAt(0);
					rotations.RemoveAt(0);
					timestamps.RemoveAt(0);

					startedUpdate = true;
				}
			}
		}

		if(!ServerManager.Connected) {
			Network.Destroy(netView.viewID);
			Destroy(gameObject);
		}
	}

}
