/*
 * Wraps the SuperAwesome loader callbacks: a successful load passes the loaded ad, and a failure
 * passes the placement id, to the two handlers given at construction.
 */
using SuperAwesome;

namespace com.beltelor.LORVARELGame.AdNetworks {
  class SALoaderDelegateHandler : SALoaderInterface {
    public event Act<SuperAwesome.SAAd> onDidLoadAd;
    public event Act<int> onDidFailToLoadAd;

    /// <summary>
    /// Either handler may be null; its callback then does nothing.
    /// </summary>
    public SALoaderDelegateHandler(Act<SuperAwesome.SAAd> onDidLoadAd, Act<int> onDidFailToLoadAd) {
      this.onDidLoadAd = onDidLoadAd;
      this.onDidFailToLoadAd = onDidFailToLoadAd;
    }

    public void didLoadAd(SAAd ad) {
      if (onDidLoadAd != null) onDidLoadAd(ad);
    }

    public void didFailToLoadAd(int placementId) {
      if (onDidFailToLoadAd != null) onDidFailToLoadAd(placementId);
    }
  }
}
