using Assets.Code.Configuration;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>The go and back buttons alone; back leaves the level.</summary>
  public class StandardPlayUI : PlayUI {
    /// <summary>Shows the world's play icon.</summary>
    public Image goButtonImage;
    /// <summary>How far the controls move up while a banner shows under them.</summary>
    public float bannerHeight = 150;

    public void init(GameConfigBase gameConfig, WorldBinding world, IRxVal<bool> moveGUIUp) {
      var rect = (RectTransform) transform;
      var position = rect.anchoredPosition;
      moveGUIUp.subscribeWhileAlive(this, up => rect.anchoredPosition = up ? position + Vector2.up * bannerHeight : position);
    }
  }
}
