// Stand-in for Ferr2D's Ferr2DT_TerrainMaterial: the look of a path terrain, set per world.
public class Ferr2DT_TerrainMaterial : UnityEngine.ScriptableObject { }
