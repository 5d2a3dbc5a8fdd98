/*
 * Loads the tools scene on a fresh start and drives its helpers with Fresh.play commands. It then
 * inspects the resulting objects: the road mesh, building placement, cabin anchoring, island
 * layers, skybox export, the spawn counter, the GUI text and the materializer mesh. Each test
 * begins with tools(), so no state carries over between tests.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests {
	public class ToolsTests {
		static void tools() {
			Fresh.start();
			Player.start("tools");
		}

		static T find<T>(string name) {
			return GameObject.Find(name).GetComponent<T>();
		}

		/// <summary>
		/// Treats each innerArea as a rectangle in the XZ plane, with innerArea.y measured along z.
		/// Overlap means the centre distance on both axes is below half the summed sizes, so edges
		/// that only touch do not count.
		/// </summary>
		static bool overlap(AssetPlacer a, AssetPlacer b) {
			Vector3 d = a.transform.position - b.transform.position;
			return Mathf.Abs(d.x) < (a.innerArea.x + b.innerArea.x) / 2 && Mathf.Abs(d.z) < (a.innerArea.y + b.innerArea.y) / 2;
		}

		[Fact]
		public void theRoadGetsSubPointsAndItsMeshFollowsTheGroundAndTheHill() {
			tools();
			RoadMesh road = find<RoadMesh>("RoadMesh");
			Mesh mesh = road.GetComponent<MeshFilter>().sharedMesh;
			// The expected counts follow 20 vertices per gap between road points plus 8, so this
			// first build has two gaps.
			Assert.Equal(20 * 2 + 8, mesh.vertexCount);
			Fresh.play("call RoadMesh updateRoadPoints\ncall RoadMesh build");
			// These z values read as main points at 0, 130 and 260, with sub points inserted every
			// 40 units after each main point.
			Assert.Equal(new float[] { 0, 40, 80, 120, 130, 170, 210, 250, 260 }, road.roadPoints.Select(p => p.transform.localPosition.z));
			Assert.Equal("Road Point 2 (sub)", road.roadPoints[1].name);
			Assert.Equal(20 * 8 + 8, mesh.vertexCount);
			// Each gap has 10 triangles plus 4 more overall, at three indices each, so 8 gaps give
			// (80 + 4) × 3 = 252.
			Assert.Equal((10 * 8 + 4) * 3, mesh.triangles.Length);
			float[] heights = mesh.vertices.Select(v => v.y).Distinct().OrderBy(y => y).ToArray();
			Assert.Equal(new float[] { 0f, 0.5f, 6f, 6.5f }, heights);

			road.addNewRoadPoint(false).transform.position = road.transform.position + new Vector3(0f, 0f, 330f);
			Fresh.play("call RoadMesh updateRoadPoints\ncall RoadMesh build");
			// A main point at 330 adds one sub point at 300, so the road now has 11 points and 10
			// gaps.
			Assert.Equal(11, road.transform.childCount);
			Assert.Equal(20 * 10 + 8, mesh.vertexCount);

			// Taking the last point away again gives the shorter road its own, smaller mesh.
			UnityEngine.Object.DestroyImmediate(road.mainRoadPoints[road.mainRoadPoints.Count - 1].gameObject);
			Fresh.play("call RoadMesh updateRoadPoints\ncall RoadMesh build");
			Assert.Equal(20 * 8 + 8, mesh.vertexCount);
			Assert.Equal((10 * 8 + 4) * 3, mesh.triangles.Length);
			Assert.Empty(Engine.errors);
		}

		[Fact]
		public void populatingPlacesBuildingsOnTheGroundWithoutOverlapsAndStartsAgainEachRun() {
			tools();
			AssetPlacer placer = find<AssetPlacer>("AssetPlacer");
			for(int run = 0; run < 2; run++) {
				Fresh.play("call AssetPlacer populateBuildings");
				AssetPlacer[] placed = placer.transform.Find("Spawned Buildings").GetComponentsInChildren<AssetPlacer>();
				Assert.InRange(placed.Length, 2, placer.numAssetsMax);
				foreach(AssetPlacer p in placed) {
					Assert.Equal(0f, p.transform.position.y, 3);
					// Each building must also stay clear of the placer's own area, not only of the
					// other buildings.
					Assert.False(overlap(p, placer));
					Assert.DoesNotContain(placed, q => q != p && overlap(p, q));
				}
			}
			// After two runs the only child left is the Spawned Buildings container, so a run
			// replaces earlier buildings rather than adding to them.
			Assert.Equal(1, placer.transform.childCount);
		}

		[Fact]
		public void theCabinSettlesOnItsAnchorsAlongTheSlopeAndUndoSwapsItBack() {
			tools();
			Transform cabin = GameObject.Find("Cabin").transform;
			Vector3 start = cabin.position;
			Fresh.play("call Cabin placeObject");
			// Settled on its anchors, the cabin sits at height 3 and faces along (0, 6, 12), a
			// rise of 6 over 12 units of run.
			Assert.Equal(3f, cabin.position.y, 3);
			Assert.True(Vector3.Angle(new Vector3(0f, 6f, 12f), cabin.forward) < 0.1f);
			Fresh.play("call Cabin undoPlaceObject");
			Assert.Equal(start, cabin.position);
			Assert.Equal(Vector3.forward, cabin.forward);
			// A second undo swaps the placed pose back in, so undo toggles rather than stepping
			// further back.
			Fresh.play("call Cabin undoPlaceObject");
			Assert.Equal(3f, cabin.position.y, 3);
		}

		[Fact]
		public void eachIslandStacksThreeLayersAndCarriesItsAssetsOnTheUpperOnes() {
			tools();
			foreach(string name in new string[] { "Island1", "Island2" }) {
				Transform island = GameObject.Find(name).transform;
				// The first three children are the layers, and their bounds centres must rise in
				// child order.
				Renderer[] layers = Enumerable.Range(0, 3).Select(i => island.GetChild(i).GetComponent<Renderer>()).ToArray();
				Assert.True(layers[0].bounds.center.y < layers[1].bounds.center.y && layers[1].bounds.center.y < layers[2].bounds.center.y);
				AssetPlacer[] assets = island.GetComponentsInChildren<AssetPlacer>();
				Assert.InRange(assets.Length, 10, 14);
				Assert.Equal(3 + assets.Length, island.childCount);
				Assert.Equal(2, assets.Count(a => a.name == "Lighthouse(Clone)"));
				// Each asset's height must match the top of layer 1 or layer 2 within 0.001.
				foreach(AssetPlacer a in assets) Assert.Contains(layers.Skip(1), l => Mathf.Abs(l.bounds.max.y - a.transform.position.y) < 1e-3f);
			}
		}

		[Fact]
		public void generateSkyboxWritesSixPngFacesAndTurnsTheCameraBack() {
			tools();
			Transform cam = GameObject.Find("SkyBoxBuilder").transform;
			cam.rotation = Quaternion.Euler(0f, 30f, 0f);
			Fresh.play("press Generate Skybox");
			string[] files = Directory.GetFiles(Path.Combine(Application.dataPath, "skyboxes")).Select(Path.GetFileName).OrderBy(f => f).ToArray();
			Assert.Equal(new string[] { "sky box back.png", "sky box down.png", "sky box front.png", "sky box left.png", "sky box right.png", "sky box up.png" }, files);
			// Each file must begin with the standard eight-byte PNG signature.
			foreach(string f in files) Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(Path.Combine(Application.dataPath, "skyboxes", f)).Take(8));
			// The camera was turned to a 30 degree yaw beforehand, so this checks that generation
			// restores it.
			Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 30f, 0f), cam.rotation) < 0.01f);
			Assert.Contains("gui button: Generate Skybox", Player.screen());
		}

		[Fact]
		public void startSpawnGrowsTheTestMeshAndTheCountShowsItUntilStopped() {
			tools();
			Assert.Contains("gui field: Triangles: 0", Player.screen());
			MeshFilter test = find<MeshFilter>("TestObject");
			Fresh.play("press Start Spawn");
			int triangles = test.sharedMesh.triangles.Length / 3;
			Assert.True(triangles > 12);
			Assert.Contains("gui field: Triangles: " + triangles, Player.screen());
			// Pressing again stops spawning; one second later the shown count must still equal the
			// mesh's triangle count.
			Fresh.play("press Start Spawn\nwait 1");
			triangles = test.sharedMesh.triangles.Length / 3;
			Assert.Contains("gui field: Triangles: " + triangles, Player.screen());
			Assert.Equal(Camera.main.transform.position + Camera.main.transform.forward * 100f, test.transform.position);
		}

		[Fact]
		public void systemInfoAndTheBannerDrawTheirText() {
			tools();
			string info = GUI.drawn.Single(d => d.StartsWith("field: System Info"));
			Assert.Contains("processor count: " + Environment.ProcessorCount, info);
			Assert.Contains("Screen Size: 1280 x 720", info);
			Assert.Contains("label: Smart Banner", GUI.drawn);
			Assert.Contains("texture", GUI.drawn);
			float scroll = Fresh.field<float>(find<SmartBannerTest>("SmartBannerTest"), "scroll");
			Fresh.play("wait 1");
			// One second of play must advance the banner's private scroll field by 50, checked to
			// one decimal place.
			Assert.Equal(scroll + 50f, Fresh.field<float>(find<SmartBannerTest>("SmartBannerTest"), "scroll"), 1);
		}

		[Fact]
		public void theMaterializerShowsAGreenCopyOfItsMesh() {
			tools();
			Mesh mesh = find<MeshFilter>("Materializer").sharedMesh;
			Assert.Equal(8, mesh.vertexCount);
			Assert.Equal(36, mesh.triangles.Length);
			Assert.Equal(Enumerable.Repeat(Color.green, 8), mesh.colors);
		}
	}
}
