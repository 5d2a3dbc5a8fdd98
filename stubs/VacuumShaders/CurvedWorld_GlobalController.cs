// Stand-in for the Curved World global controller: keeps the bend and fog values its shaders would
// read, and bends a point as they would draw it: moved up by the bend size (negative bends down)
// times the squared distance from the pivot, the X bend over the z distance and the Z bend over the
// x distance, scaled by 0.001. Disabled, points stay where they are.
using UnityEngine;

namespace VacuumShaders.CurvedWorld {
	public class CurvedWorld_GlobalController : MonoBehaviour {
		// The bend is measured from here; without one, from this object.
		public Transform pivotPoint;
		public bool bIsDisabled;

		public float _V_CW_X_Bend_Size_GLOBAL;
		public float _V_CW_Y_Bend_Size_GLOBAL;
		public float _V_CW_Z_Bend_Size_GLOBAL;

		public float _V_CW_Fog_Start_GLOBAL;
		public float _V_CW_Fog_End_GLOBAL;
		public Color _V_CW_Fog_Color_GLOBAL = Color.white;

		public Vector3 GetBendPoint(Vector3 point) {
			if(bIsDisabled)
				return point;
			Vector3 d = point - (pivotPoint != null ? pivotPoint.position : transform.position);
			point.y += (_V_CW_X_Bend_Size_GLOBAL * d.z * d.z + _V_CW_Z_Bend_Size_GLOBAL * d.x * d.x) * 0.001f;
			return point;
		}
	}
}
