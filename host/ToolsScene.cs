// The tools scene: the editor and test tools over a ground box with a hill, with the inspector values
// they need; what they spawn or bake are small box meshes.
using System.IO;
using UnityEngine;

namespace Host {
	public static partial class Scenes {
		static void tools() {
			box("Ground", null, new Vector3(0f, -5f, 0f), new Vector3(4000f, 10f, 4000f), true);
			box("Hill", null, new Vector3(-300f, 3f, 185f), new Vector3(80f, 6f, 80f), true);
			roadMesh();
			assetPlacer();
			randomIsland();
			cameras();

			PolyCounter counter = Build.node<PolyCounter>("PolyCounter", null);
			counter.meshObject = cube("spawned", Vector3.one * 2f, Vector3.zero);
			counter.testObject = box("TestObject", counter.transform, Vector3.zero, Vector3.one * 2f, false).GetComponent<MeshFilter>();

			Build.node<SystemInfoChecker>("SystemInfoChecker", null);
			Build.node<SmartBannerTest>("SmartBannerTest", null);
			Build.add<Runtime_Materializer_Example>(box("Materializer", null, new Vector3(0f, 5f, -100f), Vector3.one * 4f, false));
		}

		// A box mesh (8 corners, 12 triangles) of that size around center.
		static Mesh cube(string name, Vector3 size, Vector3 center) {
			Mesh mesh = new Mesh();
			mesh.name = name;
			Vector3[] v = new Vector3[8];
			Vector2[] uv = new Vector2[8];
			for(int i = 0; i < 8; i++) {
				v[i] = center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
				uv[i] = new Vector2(i & 1, (i >> 1) & 1);
			}
			mesh.vertices = v;
			mesh.uv = uv;
			mesh.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7 };
			mesh.RecalculateNormals();
			return mesh;
		}

		// An object with a box mesh and, when solid, a box collider of the same size (a prefab when parent is Prefabs).
		static GameObject box(string name, Transform parent, Vector3 position, Vector3 size, bool solid) {
			GameObject go = Build.obj(name, parent, position);
			Build.add<MeshFilter>(go).sharedMesh = cube(name, size, Vector3.zero);
			Build.add<MeshRenderer>(go).sharedMaterial = new Material((Shader)null) { name = name };
			if(solid) Build.add<BoxCollider>(go).size = size;
			return go;
		}

		// The road as left after adding three main points: straight along +z, over the hill.
		static void roadMesh() {
			RoadMesh road = Build.node<RoadMesh>("RoadMesh", null);
			road.transform.position = new Vector3(-300f, 0f, 0f);
			road.roadWidth = 8f;
			road.padLeft = 2f;
			road.padRight = 2f;
			road.distanceFromGround = 0.5f;
			foreach(float z in new float[] { 0f, 130f, 260f }) road.addNewRoadPoint(false).transform.position = road.transform.position + new Vector3(0f, 0f, z);
		}

		// A placeable object standing on its base, with anchor A ahead and anchor B behind it (or A alone at its foot).
		static AssetPlacer building(string name, Transform parent, Vector3 size, float area, bool twoAnchors) {
			GameObject go = Build.obj(name, parent);
			Build.add<MeshFilter>(go).sharedMesh = cube(name, size, new Vector3(0f, size.y * 0.5f, 0f));
			Build.add<MeshRenderer>(go).sharedMaterial = new Material((Shader)null) { name = name };
			AssetPlacer placer = Build.add<AssetPlacer>(go);
			placer.innerArea = Vector2.one * area;
			placer.anchorA = Build.obj("AnchorA", go.transform, new Vector3(0f, 0f, twoAnchors ? size.z * 0.5f : 0f)).transform;
			if(twoAnchors) placer.anchorB = Build.obj("AnchorB", go.transform, new Vector3(0f, 0f, -size.z * 0.5f)).transform;
			return placer;
		}

		static AssetGroup group(AssetType type, float chance, int weight, float minScale, float maxScale, params AssetPlacer[] assets) {
			AssetGroup g = ScriptableObject.CreateInstance<AssetGroup>();
			g.name = type.ToString();
			g.assetType = type;
			g.chance = chance;
			g.weight = weight;
			g.minScale = minScale;
			g.maxScale = maxScale;
			g.assetList = assets;
			return g;
		}

		// Houses and trees, half each, around a kept middle; the cabin stands over the hill's edge.
		static void assetPlacer() {
			AssetPlacer placer = Build.node<AssetPlacer>("AssetPlacer", null);
			placer.transform.position = new Vector3(300f, 0f, 0f);
			placer.innerArea = Vector2.one * 30f;
			placer.numAssetsMax = 20;
			placer.assetGroup.Add(group(AssetType.Houses, 25f, 50, 1f, 1f, building("House", Engine.prefabs, new Vector3(12f, 8f, 12f), 16f, true), building("Shed", Engine.prefabs, new Vector3(6f, 4f, 8f), 10f, true)));
			placer.assetGroup.Add(group(AssetType.Trees, 25f, 50, 0.8f, 1.2f, building("Tree", Engine.prefabs, new Vector3(2f, 10f, 2f), 6f, false)));

			AssetPlacer cabin = building("Cabin", null, new Vector3(8f, 5f, 12f), 12f, true);
			cabin.transform.position = new Vector3(-275f, 30f, 145f);
			cabin.followContour = true;
		}

		static GameObject[] layers(string name, params Vector3[] sizes) {
			GameObject[] list = new GameObject[sizes.Length];
			for(int i = 0; i < sizes.Length; i++) list[i] = box(name + " " + (char)('A' + i), Engine.prefabs, Vector3.zero, sizes[i], true);
			return list;
		}

		static void randomIsland() {
			RandomIsland island = Build.node<RandomIsland>("RandomIsland", null);
			Build.set(island, "layer1", layers("Base", new Vector3(60f, 2f, 60f), new Vector3(56f, 3f, 50f)));
			Build.set(island, "layer2", layers("Middle", new Vector3(40f, 2f, 40f), new Vector3(36f, 2f, 44f)));
			Build.set(island, "layer3", layers("Top", new Vector3(20f, 2f, 20f), new Vector3(16f, 3f, 16f)));
			Build.set(island, "islands", new Transform[] { Build.obj("Island1", island.transform, new Vector3(0f, 0f, 600f)).transform, Build.obj("Island2", island.transform, new Vector3(200f, 0f, 600f)).transform });
			Build.set(island, "rareAssets", new AssetPlacer[] { building("Lighthouse", Engine.prefabs, new Vector3(4f, 20f, 4f), 6f, false) });
			Build.set(island, "commonAssets", new AssetPlacer[] { building("Palm", Engine.prefabs, new Vector3(1f, 8f, 1f), 4f, false), building("Tent", Engine.prefabs, new Vector3(4f, 3f, 4f), 6f, false) });
		}

		// The main camera (Main holds it for the poly counter; the game's hub itself does not run here)
		// and the skybox camera, whose faces go to the skyboxes folder of the assets.
		static void cameras() {
			GameObject view = Build.obj("MainCamera", null, new Vector3(0f, 60f, -200f));
			view.tag = "MainCamera";
			Build.add<Camera>(view).farClipPlane = 15000f;
			GameCamera gameCamera = Build.add<GameCamera>(view);
			gameCamera.enabled = false;
			Main main = Build.node<Main>("Main", null);
			main.cam = gameCamera;
			main.enabled = false;

			GameObject sky = Build.obj("SkyBoxBuilder", null, new Vector3(0f, 50f, 0f));
			Camera skyCamera = Build.add<Camera>(sky);
			skyCamera.clearFlags = CameraClearFlags.SolidColor;
			skyCamera.backgroundColor = new Color(0.45f, 0.7f, 0.95f, 1f);
			Build.add<SkyBoxBuilder>(sky);
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "skyboxes"));
		}
	}
}
