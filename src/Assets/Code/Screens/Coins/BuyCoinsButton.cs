using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Coins {
  /// <summary>A coin pack to press: the coins, the free coins on top, and the price.</summary>
  public class BuyCoinsButton : MonoBehaviour {
    public Text amount, freeAmount, price;

    public UIClickForwarder button => gameObject.EnsureComponent<UIClickForwarder>();
  }
}
