using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  /// <summary>The button of an offerwall that the game shows itself, with the offerwall's own picture if it has one.</summary>
  public class OfferwallButton : MonoBehaviour {
    public RawImage picture;

    /// <summary>Each click is reported, and opens the offerwall if it is ready.</summary>
    public void init(GameHandledOfferwallFns fns, Option<Texture2D> texture, LORVARELAnalytics analytics) {
      foreach (var t in texture) picture.texture = t;
      gameObject.uiClick().subscribe(_ => {
        var ready = fns.ready.value;
        analytics.report(new AE_LORVARELAds_Offerwall_GameHandledShow(fns.network, ready));
        if (ready) fns.show();
      });
    }
  }
}
