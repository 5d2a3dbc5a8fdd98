/*
 * Generates a road mesh along an ordered list of RoadPoints. updateRoadPoints fills the straight
 * stretches between main points with sub points spaced accuracy apart. build turns each
 * consecutive pair of points into a segment snapped to the ground by downward raycasts. Each
 * segment adds a road surface, optional side pads out to its outer edges, and walls from those
 * edges down to the ground, with end walls closing the first and last segments. The vertex, uv and
 * triangle lists are rebuilt on each build.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))] 
public class RoadMesh : MonoBehaviour {

	public List<RoadPoint> mainRoadPoints = new List<RoadPoint>();
	public List<RoadPoint> roadPoints = new List<RoadPoint>();
	
	[Range(0.1f, 100f)] 	public float roadWidth = 1;
	[Range(0f, 500f)] 		public float padRight = 1;
	[Range(0f, 500f)] 		public float padLeft = 1;
	[Range(0f, 1000f)] 		public float distanceFromGround = 1;
	/// <summary>
	/// Spacing, in world units, between generated sub points.
	/// </summary>
	[Range(1f, 500f)] 		public float accuracy = 40;
	/// <summary>
	/// Floor for every edge height, measured in y relative to this object's position.
	/// </summary>
	[Range(-5000f, 5000f)] 	public float minHeight;

	public Mesh mesh;

	private List<Vector3> vertices ;
	private List<Vector2> uv;
	private List<int> triangles;


	void Start () {
		build();
	}
	
	public void build(){
		// Fewer than two points leave the mesh untouched.
		if(roadPoints.Count >= 2){
			if(mesh == null){
				mesh = GetComponent<MeshFilter>().mesh;
			}
			
			vertices = new List<Vector3>();
			uv = new List<Vector2>();
			triangles = new List<int>();
			
			for(int i=0; i < roadPoints.Count - 1 ; i++){
				connectPoints(roadPoints[i],roadPoints[i+1], i);
			}
			
			// If the counts differ, the previous mesh is kept and both counts are logged.
			if(vertices.Count == uv.Count){
				mesh.Clear();
				mesh.vertices = vertices.ToArray();
				mesh.uv = uv.ToArray();
				mesh.triangles = triangles.ToArray();
				
				mesh.RecalculateNormals();
				mesh.RecalculateBounds();
			}else{
				Debug.Log("oops verts:" + vertices.Count + " uvs: " + uv.Count);
			}
			
			
		}
	}
	
	public void updateRoadPoints(){
	
		// Destroyed or unset entries are dropped; i-- re-checks the slot that the removal shifted
		// into.
		for(int i=0; i < mainRoadPoints.Count ; i++){
			if(mainRoadPoints[i] == null ){
				mainRoadPoints.RemoveAt(i);
				i--;
			}
		}
	
	
		if(mainRoadPoints.Count>= 2){
			
			// Every existing sub point is destroyed immediately and removed before regenerating.
			for(int j=0; j < roadPoints.Count ; j++){
				RoadPoint obj = roadPoints[j];
				if(obj == null){
					roadPoints.RemoveAt(j);
					j--;
				}else if(obj.isSubPoint == true){
					DestroyImmediate(obj.gameObject);
					roadPoints.RemoveAt(j);
					j--;
				}
			}
		
			for(int i=0; i < mainRoadPoints.Count -1 ; i++){
				RoadPoint p1 = mainRoadPoints[i];
				RoadPoint p2 = mainRoadPoints[i+1];
				
				Vector3 direction = p2.transform.position - p1.transform.position;
				// A 130-unit stretch with accuracy 40 gets 3 sub points. Each is inserted at p2's
				// original index, farthest first, so the final order runs p1, 40, 80, 120, p2.
				int numObjects = Mathf.FloorToInt(direction.magnitude / accuracy);
				int insertPos = roadPoints.IndexOf(p2);
				direction.Normalize();
				for(;numObjects > 0; numObjects --){
					RoadPoint np = addNewRoadPoint(true);
					np.transform.position = p1.transform.position + direction * numObjects * accuracy;
					// Sub points face along their stretch, and their right axis sets the road's
					// sideways direction in connectPoints.
					np.transform.rotation = Quaternion.LookRotation(direction);
					roadPoints.Insert(insertPos,np);
				}
			}

			// Renames every point by its 1-based position in roadPoints.
			for(int j=0; j < roadPoints.Count ; j++){
				if(roadPoints[j] == null){
					roadPoints.RemoveAt(j);
					j--;
				}else if(roadPoints[j].isSubPoint == true){
					roadPoints[j].name = "Road Point " + (j+1) + " (sub)" ;
				}else{
					roadPoints[j].name = "Road Point " + (j+1) ;
				}
			}
		
		}
	}
	
	/// <summary>
	/// Sub points are only created and parented here; the caller positions and inserts them. A new
	/// main point starts at this object's position if it is the first, otherwise at the last road
	/// point, and is appended to both lists.
	/// </summary>
	public RoadPoint addNewRoadPoint(bool subPoint){
        GameObject p = new GameObject();
        RoadPoint r = p.AddComponent<RoadPoint>();
		r.isSubPoint = subPoint;
		
		if(!subPoint){
			if(mainRoadPoints.Count == 0){
				p.transform.position = transform.position;
			}else{
				p.transform.position = roadPoints[roadPoints.Count-1].transform.position;
			}
			
			mainRoadPoints.Add(r);
            roadPoints.Add(r);
		}
		
		p.name = "Road Point "+roadPoints.Count ;
        p.transform.SetParent(transform);

        return r;
        
	}

	void connectPoints(RoadPoint a , RoadPoint b , int queue){
		// Index of this segment's first vertex; the triangle indices below are offsets from it.
		int vectorOrder = vertices.Count;
		
		Vector3 v_a =  a.transform.position;
		Vector3 v_b =  b.transform.position;

		Vector3 sideA = a.transform.right * (roadWidth/2);
		Vector3 sideB = b.transform.right * (roadWidth/2);
		
		// Ground is sampled at four corners, each half a pad beyond a road edge along its point's
		// right axis: a is the start left, b the end left, c the end right and d the start right.
		Vector3 ground_a = checkRay(v_a - sideA - a.transform.right*padLeft/2);	
		Vector3 ground_b = checkRay(v_b - sideB  - b.transform.right*padLeft/2);
		
		Vector3 ground_c = checkRay(v_b + sideB + b.transform.right*padRight/2);	
		Vector3 ground_d = checkRay(v_a + sideA + a.transform.right*padRight/2);

		Vector3 base_a = ground_a;
		Vector3 base_b = ground_b;

		Vector3 base_c = ground_c;
		Vector3 base_d = ground_d;

		// Each edge height is ground plus distanceFromGround plus the point's addedHeight, but
		// never below minHeight; ground 5, distance 1, added 0 and minHeight 20 give 20.
		base_a.y = Mathf.Max(base_a.y + distanceFromGround + a.addedHeight ,minHeight);
		base_b.y = Mathf.Max(base_b.y + distanceFromGround + b.addedHeight ,minHeight);

		base_c.y = Mathf.Max(base_c.y + distanceFromGround + b.addedHeight ,minHeight);
		base_d.y = Mathf.Max(base_d.y + distanceFromGround + a.addedHeight ,minHeight);

		Vector3 sideDir = base_d-base_a;
		Vector3 sideDir2 = base_c-base_b;

		// Stepping half a pad back inward along the cross line brings the road corners to about
		// the road edges while keeping the raised height.
		Vector3 final_a = base_a + sideDir.normalized * padLeft/2;
		Vector3 final_b = base_b + sideDir2.normalized * padLeft/2;

		Vector3 final_c = base_c - sideDir2.normalized * padRight/2;
		Vector3 final_d = base_d - sideDir.normalized * padRight/2;


		vertices.Add(final_a);//0
		vertices.Add(final_b);//1
		vertices.Add(final_c);//2
		vertices.Add(final_d);//3
		
		// The road surface uses v 0.26 to 1 of the texture; pads use u 0.5 to 1 and walls u 0 to
		// 0.5, both over v 0 to 0.25.
		uv.Add(new Vector2(0,0.26f));
		uv.Add(new Vector2(0,1));
		uv.Add(new Vector2(1,1));
		uv.Add(new Vector2(1,0.26f));

		// Triangles a-b-c and a-c-d form the quad, and their winding decides which side faces out.
		triangles.Add(vectorOrder );
		triangles.Add(vectorOrder+1);
		triangles.Add(vectorOrder+2);
		
		triangles.Add(vectorOrder );
		triangles.Add(vectorOrder+2);
		triangles.Add(vectorOrder+3);

		//left pad
		if(padLeft > 0){
			int wallVectorOrderL = vertices.Count ;
			
			vertices.Add(base_a);//0
			vertices.Add(base_b);//1
			vertices.Add(final_b);//2
			vertices.Add(final_a);//3
			
			uv.Add(new Vector2(0.5f,0));
			uv.Add(new Vector2(0.5f,0.25f));
			uv.Add(new Vector2(1,0.25f));
			uv.Add(new Vector2(1,0));

			triangles.Add(wallVectorOrderL );
			triangles.Add(wallVectorOrderL +1);
			triangles.Add(wallVectorOrderL +2);
			
			triangles.Add(wallVectorOrderL );
			triangles.Add(wallVectorOrderL +2);
			triangles.Add(wallVectorOrderL +3);
		}
		
		//right pad
		if(padRight > 0){
			int wallVectorOrderR = vertices.Count ;

			vertices.Add(final_d);//0
			vertices.Add(final_c);//1
			vertices.Add(base_c);//2
			vertices.Add(base_d);//3
			
			uv.Add(new Vector2(0.5f,0));
			uv.Add(new Vector2(0.5f,0.25f));
			uv.Add(new Vector2(1,0.25f));
			uv.Add(new Vector2(1,0));

			triangles.Add(wallVectorOrderR );
			triangles.Add(wallVectorOrderR +1);
			triangles.Add(wallVectorOrderR +2);
			
			triangles.Add(wallVectorOrderR );
			triangles.Add(wallVectorOrderR +2);
			triangles.Add(wallVectorOrderR +3);
		}
		
		//walls
		drawWall(base_a,base_b,base_a.y-ground_a.y,base_b.y-ground_b.y);

		drawWall(base_c,base_d,base_c.y-ground_c.y,base_d.y-ground_d.y);
		
		// End walls close the road across its start on the first segment and across its end on the
		// last one, where queue equals roadPoints.Count - 2.
		if(queue == 0){
			drawWall(base_d , base_a , base_d.y-ground_d.y,base_a.y-ground_a.y);	
		}

		if(queue == roadPoints.Count-2){
			drawWall(base_b , base_c , base_b.y-ground_b.y,base_c.y-ground_c.y);	
		}
	}
	
	//draws a 3D road wall
	void drawWall(Vector3 a , Vector3 b , float _hA , float _hB){
		int vectorOrder = vertices.Count ;
		
		// The order b, a, lowered a, lowered b makes the quad span from the edge down to the
		// ground.
		vertices.Add(b);
		vertices.Add(a);

		Vector3 n_a = a;
		Vector3 n_b = b;
		
		n_a.y -= _hA;
		n_b.y -= _hB;

		vertices.Add(n_a);
		vertices.Add(n_b);
	
		uv.Add(new Vector2(0,0));
		uv.Add(new Vector2(0,0.25f));
		uv.Add(new Vector2(0.5f,0.25f));
		uv.Add(new Vector2(0.5f,0));
		
		triangles.Add(vectorOrder );
		triangles.Add(vectorOrder +1);
		triangles.Add(vectorOrder +2);
		triangles.Add(vectorOrder );
		triangles.Add(vectorOrder +2);
		triangles.Add(vectorOrder +3);
	}
	
	private Vector3 checkRay(Vector3 po){
		// The ray starts 100000 units above the point and is cast straight down. A hit gives the
		// ground point; otherwise the original point is kept. Either way the result is an offset
		// from this object's position, which is how the vertices are built.
		po.y += 100000;
	
		RaycastHit Hit = new RaycastHit();

		if ( Physics.Raycast(po, Vector3.down, out Hit , float.MaxValue) ){				
			po = Hit.point - transform.position;
			return po;
		}
		po.y -= 100000;
	
		return po - transform.position;
	}
	
	public void OnDrawGizmosSelected() {
	}
	
	void Update () {
	
	}
    
}
