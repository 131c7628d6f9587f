// Stand-in for Ferr2D's Ferr2DT_PathTerrain: a terrain built from the path beside it; the mesh and collider are the renderer's and physics' work, which this project doesn't do.
using UnityEngine;

public class Ferr2DT_PathTerrain : MonoBehaviour {
  public bool createCollider = true;

  public Ferr2DT_TerrainMaterial TerrainMaterial { get; set; }

  /// <summary>The path on the same object, added when missing.</summary>
  public Ferr2D_Path Path {
    get {
      var path = GetComponent<Ferr2D_Path>();
      return path != null ? path : gameObject.AddComponent<Ferr2D_Path>();
    }
  }

  /// <summary>Rebuilds the mesh and collider from the path: nothing here draws or collides.</summary>
  public void Build(bool fullBuild = true) { }
}
