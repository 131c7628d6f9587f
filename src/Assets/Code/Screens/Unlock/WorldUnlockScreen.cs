/*
 * Extends the ad-enabled unlock screen with a buy-with-coins button. Each time the screen is
 * enabled, it rebinds the single-item price to the selected world's purchase.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Unlock {
  public class WorldUnlockScreen : ItemUnlockScreenWithAds, IMB_OnEnable, IHasBuyWithCoinsButton {
    [SerializeField]
    private UIClickForwarder _buyWithCoins;
    [SerializeField]
    private Text _coinPrice;

    public void OnEnable() {
      // setItemPrice drops the previous binding, so enabling the screen repeatedly still leaves
      // just one binding.
      setItemPrice(selectedWorld.value.purchaseInfo);
    }

    public UIClickForwarder buyWithCoins {
      get { return _buyWithCoins; }
    }
    public Text coinPrice {
      get { return _coinPrice; }
    }

    public override bool hasActiveButtons {
      get {
        return base.hasActiveButtons || 
          _buyWithCoins.gameObject.activeSelf;
      }
    }
  }
}
