using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Coins {
  /// <summary>The panel that sells the surprise box; the controls under <c>delayStuff</c> come once the box has flown in.</summary>
  public class BuySupriseBoxBinding : MonoBehaviour {
    public GameObject boxGameObject;
    public Text boxPriceText;
    public GameObject delayStuff;
    public UIClickForwarder buyBoxButton, closeButton;
  }
}
