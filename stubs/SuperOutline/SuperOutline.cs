// Stand-in for the SuperOutline UI effect (an outline of many copies around a graphic): it keeps its settings; nothing is drawn.
using UnityEngine;

public class SuperOutline : MonoBehaviour {
  public Vector2 effectDistance;
  public int count;
  public bool useGraphicAlpha;
}
