// Stand-in for UnityEngine.Camera: real projection math (perspective from fieldOfView, orthographic
// from orthographicSize); nothing is drawn.
namespace UnityEngine {
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;

		// The Unity 4 name of fieldOfView.
		public float fov {
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		float setAspect;

		public float aspect {
			get { return setAspect > 0f ? setAspect : pixelWidth / (float)pixelHeight; }
			// Setting zero or less here goes back to the screen's ratio, whereas Unity keeps a set
			// aspect until ResetAspect is called.
			set { setAspect = value; }
		}

		/// <summary>
		/// These are always the full screen or texture size, whereas Unity's shrink with the
		/// camera's viewport rect.
		/// </summary>
		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		static Camera lastMain;

		// The first enabled camera tagged "MainCamera"; the last one found is kept while it still is one.
		public static Camera main {
			get {
				if(lastMain != null && lastMain.isActiveAndEnabled && lastMain.CompareTag("MainCamera")) return lastMain;
				foreach(Camera c in FindObjectsOfType<Camera>()) {
					if(c.isEnabled && c.CompareTag("MainCamera")) return lastMain = c;
				}
				return null;
			}
		}

		float halfHeight(float z) {
			return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = halfHeight(local.z);
			if(h == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (2f * h * aspect), 0.5f + local.y / (2f * h), local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			float h = halfHeight(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position) {
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public void Render() {
		}
	}

	public static class GeometryUtility {
		// The six planes of the camera's view (left, right, bottom, top, near, far), normals inward.
		public static Plane[] CalculateFrustumPlanes(Camera camera) {
			Transform t = camera.transform;
			Vector3 c = t.position;
			Vector3[] corners = new Vector3[4];
			for(int i = 0; i < 4; i++) corners[i] = camera.ViewportToWorldPoint(new Vector3(i % 3 == 0 ? 0f : 1f, i < 2 ? 0f : 1f, camera.farClipPlane));
			Vector3 forward = t.forward;
			if(camera.orthographic) {
				return new Plane[] {
					new Plane(t.right, corners[0]), new Plane(-t.right, corners[1]),
					new Plane(t.up, corners[0]), new Plane(-t.up, corners[2]),
					new Plane(forward, c + forward * camera.nearClipPlane), new Plane(-forward, c + forward * camera.farClipPlane)
				};
			}
			return new Plane[] {
				new Plane(c, corners[3], corners[0]), new Plane(c, corners[1], corners[2]),
				new Plane(c, corners[0], corners[1]), new Plane(c, corners[2], corners[3]),
				new Plane(forward, c + forward * camera.nearClipPlane), new Plane(-forward, c + forward * camera.farClipPlane)
			};
		}
	}
}
