/*
 * Runs a looping day cycle in which timeOfTheDay goes from 0 to 1 and is split into equal slots,
 * one per entry in lights. init must run first to fetch the Light and find the starting slot. Each
 * Update then advances time and either steps to the next slot when its time is used up or calls
 * updateScene. updateScene places the light, sun, moon and flare around the camera and blends the
 * light, fog, ambient and sky colours from the current slot toward the next. The cycle also spawns
 * rare shooting stars and keeps the sky on the camera.
 */
using UnityEngine;
using System;

public class SunHandler : MonoBehaviour {
	public static bool dynamicAudio = true;
	
	int dayState = -1;
	
	public float timeOfTheDay;
	public float timeStep;
	public Color[] skies,lights,ambients;
	public Color[] daySkyColor, nightSkyColor;

	public GameObject shootingStar;
	public Material daySky;
	public Material nightSky;
	public Transform sky;
	
	public AnimationCurve sunPosition;
	public AnimationCurve moonPosition;
	
	public Transform sun;
	public Transform moon;
	public Transform flare;

	public tk2dTextMesh debugText;

	
	private new Light light;
	
	void Start () {
	}
	
	/// <summary>
	/// The slot length is 1 divided by lights.Length. For example, with 4 lights it is 0.25, and a
	/// timeOfTheDay of 0.6 gives slot floor(0.6/0.25) = 2 with 0.1 already elapsed, blending from
	/// lights[2] toward lights[3]. The other colour arrays are indexed by the same slot, so each
	/// needs at least as many entries as lights.
	/// </summary>
	public void init () {
		light = GetComponent<Light>();
		
		lightDuration = 1f / lights.Length;
		
		currentTargetLightID = Mathf.FloorToInt(timeOfTheDay / lightDuration);
		lightElapsed = timeOfTheDay - (lightDuration * currentTargetLightID);

		
		currentLight = lights[currentTargetLightID];
		targetLight = lights[(currentTargetLightID + 1) % lights.Length];
		
		currentSky = skies[currentTargetLightID];
		targetSky = skies[(currentTargetLightID + 1) % skies.Length];


		currentDaySky = daySkyColor[currentTargetLightID];
		targetDaySky = daySkyColor[(currentTargetLightID + 1) % daySkyColor.Length];


		currentNightSky = nightSkyColor[currentTargetLightID];
		targetNightSky = nightSkyColor[(currentTargetLightID + 1) % nightSkyColor.Length];
		
		currentAmbient = ambients[currentTargetLightID];
		targetAmbient = ambients[(currentTargetLightID + 1) % ambients.Length];

		updateMusic();
	}
	
	void OnDrawGizmosSelected () {
		if(Aircraft.activeAircraft) Gizmos.DrawLine(transform.position, Aircraft.activeAircraft.transform.position);
	}
	public void updateMusic () {
	}
	
	void updateScene () {
		float dayAngle = timeOfTheDay * Mathf.PI * 2f;
		
		
		// The light orbits with the day angle. At a timeOfTheDay of 0.25 the angle is pi/2, giving
		// y = 40000 - 4000 = 36000 and x = 0; the absolute sine keeps y at or above -4000 all day.
		light.transform.position = Vector3.down * 4000 + Vector3.up * Mathf.Abs(Mathf.Sin(dayAngle)) * 40000 + Vector3.right  * Mathf.Cos(dayAngle) * 40000;
		
		light.transform.LookAt(Vector3.zero);
		light.transform.LookAt(Main.instance.cam.transform.position);
		
		// Each curve value is a fraction of pi, so 0.5 puts the body straight above the camera,
		// and 0 or 1 puts it level to the right or left, 3 units away.
		float SunAngle = sunPosition.Evaluate(timeOfTheDay) * (Mathf.PI);
		float MoonAngle = moonPosition.Evaluate(timeOfTheDay) * (Mathf.PI);
		
	
		Vector3 pos = Vector3.up * Mathf.Sin(SunAngle) * 3 + Vector3.right  * Mathf.Cos(SunAngle) * 3;
		Vector3 pos1 = Vector3.up * Mathf.Sin(MoonAngle) * 3 + Vector3.right  * Mathf.Cos(MoonAngle) * 3;
		
		sun.position = Main.instance.cam.transform.position + pos;
		moon.position = Main.instance.cam.transform.position + pos1;		
		flare.position = Main.instance.cam.transform.position + pos.normalized * Main.instance.cam.camera.farClipPlane ;
		flare.LookAt(Main.instance.cam.transform.position);
		sun.LookAt(Main.instance.cam.transform.position);
		moon.LookAt(Main.instance.cam.transform.position);
		RenderSettings.ambientLight = Color.Lerp (currentAmbient, targetAmbient, lightElapsed / lightDuration);
		
		Main.instance.cam.curveWorld._V_CW_Fog_Color_GLOBAL  =  Color.Lerp (currentSky, targetSky, lightElapsed / lightDuration);
		
		light.color = Color.Lerp(currentLight, targetLight, lightElapsed / lightDuration);
		

		
		daySky.SetColor("_Color",Color.Lerp (currentDaySky, targetDaySky, lightElapsed / lightDuration));
		nightSky.SetColor("_Color",Color.Lerp (currentNightSky, targetNightSky, lightElapsed / lightDuration));
		
	}
	
	
	private float lightDuration, lightElapsed;
	private Color currentSky, targetSky;
	private Color currentLight, targetLight;
	private Color currentAmbient, targetAmbient;
	
	private Color currentDaySky, targetDaySky;
	private Color currentNightSky, targetNightSky;
	
	private float currentIntensity, targetIntensity;
	
	private int currentTargetLightID;
	// Update is called once per frame
	void Update () {

		// Both counters advance together, which keeps the slot id in step with timeOfTheDay.
		timeOfTheDay += timeStep * Time.deltaTime;
		lightElapsed += timeStep * Time.deltaTime;
		

		// The wrap keeps any overshoot, as the slot counter does below, so neither runs ahead.
		if(timeOfTheDay > 1) timeOfTheDay -= 1;

		
		// On a slot change the colour pairs step forward and only the leftover time is kept, so
		// with a slot of 0.25 and 0.27 elapsed the new slot starts at 0.02. The scene is not
		// redrawn on that frame.
		if(lightElapsed >= lightDuration) {
			currentTargetLightID = (currentTargetLightID + 1) % lights.Length;
			
			currentLight = lights[currentTargetLightID];
			targetLight = lights[(currentTargetLightID + 1) % lights.Length];
			
			currentSky = skies[currentTargetLightID];
			targetSky = skies[(currentTargetLightID + 1) % skies.Length];


			currentDaySky = daySkyColor[currentTargetLightID];
			targetDaySky = daySkyColor[(currentTargetLightID + 1) % daySkyColor.Length];

			currentNightSky = nightSkyColor[currentTargetLightID];
			targetNightSky = nightSkyColor[(currentTargetLightID + 1) % nightSkyColor.Length];
			
			currentAmbient = ambients[currentTargetLightID];
			targetAmbient = ambients[(currentTargetLightID + 1) % ambients.Length];
			
			lightElapsed -= lightDuration;
			updateMusic();
		}
		else{
			updateScene();
		}
		
		// Outside low quality mode, each frame with timeOfTheDay from 0.6 to 0.8 has a 1 in 1000
		// chance to spawn a star under sky, on a random bearing 80 to 149 units out (integer
		// range) and 70 above the camera.
		if(!GameData.lowQuality)
		if( timeOfTheDay >= 0.6f &&timeOfTheDay <= 0.8f && UnityEngine.Random.value < 0.001f ){

			GameObject star = (GameObject)Instantiate(shootingStar);
			float theta = UnityEngine.Random.value * Mathf.PI * 2;
			star.transform.SetParent(sky);
			float range = UnityEngine.Random.Range(80, 150);
			star.transform.position =   Main.instance.cam.transform.position + new Vector3(Mathf.Sin(theta)*range,
			                                                                               70,
			                                                                               Mathf.Cos(theta) * range);


		}
		
		// The sky follows the camera and is lifted by 10 minus the camera's height above the
		// horizon in thousands, clamped to -3..10; for example, 5000 above the horizon lifts it by
		// 5.
		Vector3 skyPos = Main.instance.cam.transform.position;
		skyPos.y = Main.instance.cam.transform.position.y + Mathf.Clamp(10 -((Main.instance.cam.transform.position.y - Main.instance.cam.horizon.position.y) / 1000), -3, 10);
		sky.transform.position = skyPos;
		
		sky.Rotate(Vector3.up * timeStep * Time.deltaTime * 20);
	}
}
