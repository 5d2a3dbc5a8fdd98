/*
 * Holds a path node's follow-on nodes, exit flag, target speed and turn speed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathData : MonoBehaviour {
  [Tooltip("Mark this to exit loop and find a new path")]
  public bool exit;
  public PathData[] nextPaths;
  public float targetSpeed = 55;
  public float turnSpeed = 360;

}
