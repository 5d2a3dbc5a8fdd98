// Stand-in for the Mesh Exploder effect: no pieces fly; Explode only records that it ran, on the
// component and in a count of all explosions.
using UnityEngine;

public class MeshExploder : MonoBehaviour {
	public static int explosions;

	public bool exploded;

	public void Explode() {
		exploded = true;
		explosions++;
	}
}
