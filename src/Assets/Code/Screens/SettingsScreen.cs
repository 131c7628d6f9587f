/*
 * Wires the settings controls. Close emits a back event. The restore-purchases button starts
 * hidden and appears on iOS only after the billing check resolves to a supported store. The
 * redeem-code line shows only off iOS, and only when a batch service is given.
 */
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class SettingsScreen : Screen {
    public UIClickForwarder restorePurchases, redeemCode, close;

    [SerializeField] private GameObject redeemCodeLine;
    public InputField redeemField;

    public void init(Option<BatchOps> batch, ITLPIAB iab) {
      restorePurchases.gameObject.SetActive(false);
      if (AppUtils.targetPlatform == AppTargetPlatform.iOS) {
        iab.billingSupported.onComplete(iabOpt => {
          // This loop body runs once when billing is supported and not at all otherwise, so the
          // restore click is bound only to a real store.
          foreach (var supportedIab in iabOpt) {
            restorePurchases.onClick.subscribe(_ => {
              analytics.report(new com.beltelor.LORVARELGame.Analytics.AE_UIButtonClick("Restore purchases"), immediate: false);
              supportedIab.restorePurchases();
            });
          }
          restorePurchases.gameObject.SetActive(iabOpt.isDefined);
        });
      }

      close.onClick.subscribe(_ => eventStream.push(Events.ScreenEventBackClicked.once));
      redeemField.text = "";

      redeemCodeLine.gameObject.SetActive(
        AppUtils.targetPlatform != AppTargetPlatform.iOS && batch.isDefined
      );
    }
  }
}
