using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A world's look for some of its UI graphics, e.g. the texts of the level-finished screen.</summary>
  [System.Serializable]
  public class GraphicStyle {
    public Color color = Color.white;

    public void applyStyle(Graphic graphic) => graphic.color = color;
  }
}
