// Stand-in for Ferr2D's Ferr2D_Path: the points that a path terrain is built from.
using System.Collections.Generic;
using UnityEngine;

public class Ferr2D_Path : MonoBehaviour {
  public List<Vector2> pathVerts = new List<Vector2>();
}
