// Stand-in for Unity's rendering types: nothing is drawn; meshes, materials and textures hold their
// data, and renderers have world bounds.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Shader : Object {
		/// <summary>
		/// Always a new shader with the given name here; Unity returns null when no shader of that
		/// name exists.
		/// </summary>
		public static Shader Find(string name) {
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object {
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = Vector2.one;
		Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source) {
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			properties = new Dictionary<string, object>(source.properties);
		}

		public void SetColor(string property, Color value) { properties[property] = value; }
		public Color GetColor(string property) { object v; return properties.TryGetValue(property, out v) ? (Color)v : Color.white; }
		public void SetFloat(string property, float value) { properties[property] = value; }
		public float GetFloat(string property) { object v; return properties.TryGetValue(property, out v) ? (float)v : 0f; }
		public void SetTexture(string property, Texture value) { properties[property] = value; }
		public Texture GetTexture(string property) { object v; return properties.TryGetValue(property, out v) ? (Texture)v : null; }
		public void SetTextureOffset(string property, Vector2 value) { properties[property + "_ST"] = value; }
		public Vector2 GetTextureOffset(string property) { object v; return properties.TryGetValue(property + "_ST", out v) ? (Vector2)v : Vector2.zero; }
		/// <summary>
		/// True only for properties set through this material here, whereas Unity also answers for
		/// every property its shader declares.
		/// </summary>
		public bool HasProperty(string property) { return properties.ContainsKey(property); }
		public void EnableKeyword(string keyword) { properties["keyword " + keyword] = true; }
		public void DisableKeyword(string keyword) { properties.Remove("keyword " + keyword); }
	}

	public class Mesh : Object {
		Vector3[] meshVertices = new Vector3[0];
		int[] meshTriangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Color[] colors = new Color[0];
		public Bounds bounds;

		public Vector3[] vertices {
			get { return (Vector3[])meshVertices.Clone(); }
			set {
				// As in the engine, fewer vertices than the triangles use are refused with an error.
				foreach(int t in meshTriangles) {
					if(t >= value.Length) {
						Debug.LogError("Mesh.vertices is too small: the triangles use more vertices.");
						return;
					}
				}
				meshVertices = (Vector3[])value.Clone();
				RecalculateBounds();
			}
		}

		public int[] triangles {
			get { return (int[])meshTriangles.Clone(); }
			set { meshTriangles = (int[])value.Clone(); }
		}

		public int vertexCount { get { return meshVertices.Length; } }

		public void Clear() {
			meshVertices = new Vector3[0];
			meshTriangles = new int[0];
			uv = new Vector2[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			colors = new Color[0];
		}

		public void RecalculateBounds() {
			if(meshVertices.Length == 0) {
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(meshVertices[0], Vector3.zero);
			foreach(Vector3 v in meshVertices) b.Encapsulate(v);
			bounds = b;
		}

		public void RecalculateNormals() {
			Vector3[] n = new Vector3[meshVertices.Length];
			for(int i = 0; i + 2 < meshTriangles.Length; i += 3) {
				Vector3 a = meshVertices[meshTriangles[i]], b = meshVertices[meshTriangles[i + 1]], c = meshVertices[meshTriangles[i + 2]];
				Vector3 face = Vector3.Cross(b - a, c - a);
				for(int k = 0; k < 3; k++) n[meshTriangles[i + k]] += face;
			}
			for(int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			normals = n;
		}

		/// <summary>
		/// Does nothing here; Unity reorders the mesh data for rendering.
		/// </summary>
		public void Optimize() { }
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;

		/// <summary>
		/// Hands back the shared mesh itself here, while Unity gives the filter its own copy of a
		/// shared mesh on first access.
		/// </summary>
		public Mesh mesh {
			get {
				if(sharedMesh == null) sharedMesh = new Mesh();
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
		public bool castShadows = true;
		public bool receiveShadows = true;

		/// <summary>
		/// Returns the shared material itself here, not a per-renderer copy as in Unity, so changes
		/// reach every renderer sharing it.
		/// </summary>
		public Material material {
			get {
				if(sharedMaterial == null) sharedMaterial = new Material((Shader)null);
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		/// <summary>
		/// The same array as sharedMaterials here; Unity returns copies.
		/// </summary>
		public Material[] materials {
			get { return sharedMaterials; }
			set { sharedMaterials = value; }
		}

		// World bounds: the mesh's bounds through the transform, or a point at the transform.
		public virtual Bounds bounds {
			get {
				MeshFilter filter = GetComponent<MeshFilter>();
				if(filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds local = filter.sharedMesh.bounds;
				Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				Vector3 e = local.extents;
				for(int i = 0; i < 8; i++) {
					world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				}
				return world;
			}
		}

		// True when the bounds are in front of the main camera within its far clip plane.
		public bool isVisible {
			// Only depth against the main camera is checked, not the view's sides or other cameras
			// as in Unity.
			get {
				Camera cam = Camera.main;
				if(cam == null || !enabled || !gameObject.activeInHierarchy) return false;
				Vector3 local = cam.transform.InverseTransformPoint(bounds.center);
				return local.z + bounds.extents.magnitude > cam.nearClipPlane && local.z - bounds.extents.magnitude < cam.farClipPlane;
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;
	}

	public class TrailRenderer : Renderer {
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;
	}

	public class Texture : Object {
		public int width;
		public int height;
		public Vector2 texelSize { get { return new Vector2(width == 0 ? 0f : 1f / width, height == 0 ? 0f : 1f / height); } }
	}

	public class RenderTexture : Texture {
		public int depth;
		public static RenderTexture active;
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
	}

	public class Light : Behaviour {
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float shadowStrength = 1f;
	}

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public static class RenderSettings {
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		public static bool fog;
		public static Color fogColor = Color.grey;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Material skybox;
	}

	public static class Gizmos {
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}

namespace UnityEngine.Rendering {
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
