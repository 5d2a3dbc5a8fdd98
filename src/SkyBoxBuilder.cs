/*
 * Captures six square screenshots from this object's camera and saves them as skybox faces. An
 * on-screen button starts a state machine in LateUpdate. It advances one step per frame: it sets
 * up the camera, renders each face and then restores the starting rotation.
 */
using UnityEngine;
using System.IO;

public class SkyBoxBuilder : MonoBehaviour {

	enum skyBoxStep {
		init,
		Up,
		Down,
		Front,
		Right,
		Back,
		Left,
		end
	}

	private bool takeSkybox;
	/// <summary>
	/// File.WriteAllBytes does not create directories, so the skyboxes folder must already exist.
	/// </summary>
	[Header("NOTE: Create a folder named 'skyboxes' inside asset folder")]
	[SerializeField]string skyBoxName = "sky box";
	[SerializeField]int skyBoxSize = 512;

	skyBoxStep state;

	Quaternion originalRotation;

	
	public static string ScreenShotName(string fileName) {
		// Files are written to the skyboxes folder under Application.dataPath, for example "sky
		// box up.png".
		return string.Format("{0}/skyboxes/{1}.png",Application.dataPath,fileName);
	}
	
	void OnGUI() {
		// The button is hidden while a capture runs, so a capture cannot be restarted midway.
		if(!takeSkybox && GUI.Button(new Rect(10,10,150,60),"Generate Skybox")) {
			state = skyBoxStep.init;
			takeSkybox = true;
		}
	}

	void TakeScreenShot(string fileName) {
		// Renders into an off-screen square texture with a 24-bit depth buffer. ReadPixels then
		// copies the active render texture into a readable Texture2D.
		RenderTexture rt      = new RenderTexture(skyBoxSize, skyBoxSize, 24);
		camera.targetTexture  = rt;
		Texture2D screenShot  = new Texture2D(skyBoxSize, skyBoxSize, TextureFormat.RGB24, false);
		camera.Render();
		RenderTexture.active  = rt;
		screenShot.ReadPixels(new Rect(0, 0, skyBoxSize, skyBoxSize), 0, 0);
		// Clearing the target texture and the active render texture returns the camera to drawing
		// on screen before the temporary textures are destroyed.
		camera.targetTexture  = null;
		RenderTexture.active  = null;
		Destroy(rt);
		byte[] bytes          = screenShot.EncodeToPNG();
		Destroy(screenShot);
		string filename       = ScreenShotName(fileName);
		File.WriteAllBytes(filename, bytes);
	}

	void LateUpdate() {
		if(takeSkybox) {
			switch(state) {
			case skyBoxStep.init:
				// A 90 degree field of view at aspect 1 makes each shot cover exactly one cube
				// face.
				camera.fov = 90;
				camera.aspect = 1;
				originalRotation = transform.rotation;
				state = skyBoxStep.Up;
				break;
			case skyBoxStep.Up:
				// Each face first resets to the starting rotation, so every direction is taken
				// relative to the original orientation and not the previous face.
				transform.rotation = originalRotation;
				transform.LookAt(transform.position + transform.up);
				TakeScreenShot(skyBoxName + " up");
				state = skyBoxStep.Down;
				break;
			case skyBoxStep.Down:
				transform.rotation = originalRotation;
				transform.LookAt(transform.position - transform.up);
				TakeScreenShot(skyBoxName + " down");
				state = skyBoxStep.Front;
				break;
			case skyBoxStep.Front:
				transform.rotation = originalRotation;
				TakeScreenShot(skyBoxName + " front");
				state = skyBoxStep.Right;
				break;
			case skyBoxStep.Right:
				transform.rotation = originalRotation;
				transform.LookAt(transform.position - transform.right);
				TakeScreenShot(skyBoxName + " right");
				state = skyBoxStep.Back;
				break;
			case skyBoxStep.Back:
				transform.rotation = originalRotation;
				transform.LookAt(transform.position - transform.forward);
				TakeScreenShot(skyBoxName + " back");
				state = skyBoxStep.Left;
				break;
			case skyBoxStep.Left:
				transform.rotation = originalRotation;
				transform.LookAt(transform.position + transform.right);
				TakeScreenShot(skyBoxName + " left");
				state = skyBoxStep.end;
				break;
			// The camera's field of view and aspect stay at 90 and 1 after capture; only the
			// rotation is restored.
			case skyBoxStep.end:
				transform.rotation = originalRotation;
				takeSkybox = false;
				break;
			}
		}
	}
}
