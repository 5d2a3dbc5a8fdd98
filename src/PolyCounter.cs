/*
 * Stress-tests triangle load. A GUI button toggles spawning, and while it is on, Update appends
 * meshObject's mesh data into testObject's mesh ten times per frame and keeps testObject 100 units
 * in front of the camera. Meanwhile OnGUI recounts the triangles across all child mesh filters.
 */
using UnityEngine;
using System.Linq;

public class PolyCounter : MonoBehaviour {


	bool startSpawn;
	public Mesh meshObject;
	public MeshFilter testObject;

	float trisCount;

	int multiplier = 10;
	void Start () {
	
	}

	void OnGUI () {
		if(startSpawn) {
			trisCount = 0;
			MeshFilter[] fs = GetComponentsInChildren<MeshFilter>();

			foreach(MeshFilter m in fs) {
				trisCount += m.mesh.triangles.Length / 3;
			}
		}

		GUI.TextArea(new Rect(10, 10, 200, 30), "Triangles: " + trisCount);
		if(GUI.Button(new Rect(10, 70, 200, 30), "Start Spawn")) {
			startSpawn = !startSpawn;
		}


	}


	// Update is called once per frame
	void Update () {
		if(startSpawn) {
			for(int i = 0; i< multiplier; i++) {
				Mesh m = new Mesh();
				m.vertices = testObject.mesh.vertices.Concat(meshObject.vertices).ToArray();
				m.triangles = testObject.mesh.triangles.Concat(meshObject.triangles).ToArray();
				m.uv = testObject.mesh.uv.Concat(meshObject.uv).ToArray();
				m.normals = testObject.mesh.normals.Concat(meshObject.normals).ToArray();
				m.colors = testObject.mesh.colors.Concat(meshObject.colors).ToArray();
				m.tangents = testObject.mesh.tangents.Concat(meshObject.tangents).ToArray();
				// The replaced mesh is destroyed so that each frame's discarded copies are freed.
				Destroy(testObject.mesh);
				testObject.mesh = m;
			}

			testObject.transform.position = Main.instance.cam.transform.position + Main.instance.cam.transform.forward * 100;
		}
	}
}
