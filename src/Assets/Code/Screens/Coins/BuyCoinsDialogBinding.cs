using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components;
using UnityEngine;

namespace Assets.Code.Screens.Coins {
  /// <summary>The coin shop's dialog: a button for each coin pack.</summary>
  public class BuyCoinsDialogBinding : MonoBehaviour {
    public List<BuyCoinsButton> buyCoinsButtons = new List<BuyCoinsButton>();
    public UIClickForwarder closeButton;
  }
}
