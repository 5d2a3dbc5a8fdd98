/*
 * Drives a chase camera for the active aircraft and the effects tied to its position.
 * updateFollowAndLook blends the camera toward a point behind the aircraft, keeps it above ground,
 * aims it, then calls updateHorizon. updateHorizon keeps the horizon object under the camera and
 * places a water splash near the aircraft when it flies fast and low. LateUpdate bends the curved
 * world more as the camera climbs, and low quality shortens fog and clip distances.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;

public class GameCamera : MonoBehaviour {
	public Transform horizon;
	public ParticleSystem waterSplash;
	public Plane[] planes;

	public CurvedWorld_GlobalController curveWorld;
	public AnimationCurve curveWorldController = AnimationCurve.EaseInOut(0f, 0, 1f, 1);
	public float maxCurveHeight = 4000f;
	public float maxCurveValue = -0.06f;

	public Transform sun;
	public Transform moon;
	public Transform flare;

	/// <summary>
	/// Current and wanted pull-back behind the aircraft, plus a sideways offset that follows roll.
	/// </summary>
	private float distance;
	private float targetDistance;
	private float rollShift;
	// Use this for initialization
	void Start () {
		curveWorld.bIsDisabled = false;
		// Low quality pulls the fog in to 4500–5000.
		if(GameData.lowQuality){
			curveWorld._V_CW_Fog_Start_GLOBAL = 4500f;
			curveWorld._V_CW_Fog_End_GLOBAL = 5000f;
		}
	}
	public void resetCameraSetting(){
		camera.fieldOfView = 60;
		if(GameData.lowQuality){
			camera.farClipPlane = 5000;
			// Low quality also switches world curvature off here, though Start switches it on.
			curveWorld.bIsDisabled = true;
		}else{
			waterSplash.enableEmission = false;
			camera.farClipPlane = 15000;
		}
	}

	public void updateFollowAndLook(){
		float bias = Aircraft.activeAircraft.bias;
		if(Aircraft.activeAircraft.skyDiver){
		}else{
			Vector3 velo = Aircraft.activeAircraft.rigidbody.velocity;
			velo.y = 0;
			if(Aircraft.activeAircraft.onGround){
				// Horizontal speed times topAirSpeed, capped at 1, gives up to 2 units of
				// pull-back on the ground and 5 in the air; skydiving leaves the target unchanged.
				targetDistance = Mathf.Min(velo.magnitude * Aircraft.activeAircraft.topAirSpeed, 1) * 2;
			}else{
				targetDistance = Mathf.Min(velo.magnitude * Aircraft.activeAircraft.topAirSpeed, 1) * 5;
			}

		}
		
		// Pull-back changes by at most one unit per second.
		distance = Mathf.MoveTowards(distance, targetDistance, Time.deltaTime);
		rollShift = Mathf.Lerp(rollShift, Aircraft.activeAircraft.rollAngle / Aircraft.activeAircraft.turnRollAngleAirMax, 0.4f);

		// While stallTimer is at least -2 the roll offset drops to a tenth.
		if(Aircraft.activeAircraft.stallTimer >= -2){
			rollShift *= 0.1f;
		}
		// bias weights the old position against the new target: 0 snaps to the target, 1 stays
		// put; pitch over upAngleMax adds up to 0.15 units of lift.
		Vector3 targetPos = transform.position * bias +
			(Aircraft.activeAircraft.camPosTarget.position + transform.right * 10 * rollShift- Aircraft.activeAircraft.camPosTarget.forward*distance) * (1-bias) +
				Vector3.up * 0.15f * Mathf.Abs(Aircraft.activeAircraft.verticalAngle / Aircraft.activeAircraft.upAngleMax);
		
		RaycastHit hit;
		// Ground within 2 units below the target moves it to 2 units above the hit point, blended
		// by the same bias.
		if(Physics.Raycast(targetPos, Vector3.down, out hit, 2)){
			Vector3 hpos = hit.point + Vector3.up * 2;
			targetPos = transform.position * bias + hpos *(1-bias);
			transform.position = targetPos;
		}else{
			transform.position = targetPos;
		}


		transform.LookAt(Aircraft.activeAircraft.camLookTarget.position + Vector3.down*0.5f, Vector3.up);

		updateHorizon();
	}

	public void lockCameraToAircraft(){
		updateHorizon();
	}

	/// <summary>
	/// The horizon keeps its own height and follows the camera across.
	/// </summary>
	void updateHorizon(){
		Vector3 pos = transform.position;
		pos.y = horizon.position.y;
		horizon.position = pos;

		if(!GameData.lowQuality){
			// The splash is switched off each call and back on only with armor left, the aircraft
			// under 200 above the horizon and speed at least 50.
			waterSplash.enableEmission = false;
			if(Aircraft.activeAircraft.armor > 0){
				float dif = Aircraft.activeAircraft.transform.position.y - horizon.position.y;
				if(dif < 200){
					if(Aircraft.activeAircraft.rigidbody.velocity.magnitude >= 50){
						waterSplash.enableEmission = true;
						if(waterSplash.enableEmission){
							// The splash leads the aircraft by max(10, height/5): at 100 above the
							// horizon it sits 20 units ahead, just over the water.
							pos = Aircraft.activeAircraft.model.position + Aircraft.activeAircraft.transform.forward * Mathf.Max(10, dif/5f);
							pos.y = horizon.position.y + 0.03f;
							waterSplash.transform.position = pos;
							// Yaw is turned from degrees to radians for startRotation.
							waterSplash.startRotation =  Mathf.PI*Aircraft.activeAircraft.transform.rotation.eulerAngles.y/180f;
						}
					}
				}
			}
		}
	}

	public void updatePlanes(){
		// Frustum planes are only refreshed when this is called.
		planes = GeometryUtility.CalculateFrustumPlanes(camera);
	}

	void LateUpdate () {
		// Height over maxCurveHeight feeds the curve: at 2000 of 4000 the ease curve gives 0.5, so
		// both bends become -0.03.
		float value = curveWorldController.Evaluate(transform.position.y / maxCurveHeight);
		curveWorld._V_CW_X_Bend_Size_GLOBAL = value * maxCurveValue;
		curveWorld._V_CW_Z_Bend_Size_GLOBAL = value * maxCurveValue;
	}
}
