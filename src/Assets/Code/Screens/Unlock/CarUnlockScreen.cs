/*
 * Extends the item unlock screen with a buy-with-coins button, a coin price text and a chest
 * image, and counts the coin button as an active button.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public class CarUnlockScreen : ItemUnlockScreen, IHasBuyWithCoinsButton {
    [SerializeField]
    private UIClickForwarder _buyWithCoins;
    [SerializeField]
    private Text _coinPrice;
    [SerializeField]
    private Image _chestImage;

    public UIClickForwarder buyWithCoins {
      get { return _buyWithCoins; }
    }
    public Text coinPrice { 
      get { return _coinPrice; } 
    }
    public Image ChestImage { get { return _chestImage; } }

    public override bool hasActiveButtons {
      get {
        // True when any purchase button or the coin button is currently shown.
        return base.hasActiveButtons || _buyWithCoins.gameObject.activeSelf;
      }
    }
  }
}
