/*
 * Turns StartApp listener callbacks into C# events: each callback raises its matching event if
 * anything has subscribed and does nothing otherwise, so callers can subscribe to events instead
 * of implementing the listener interfaces themselves.
 */
using System;

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class StartAppAdEventListener : StartApp.StartAppWrapper.AdEventListener {
    public event Action receiveAd;
    public event Action failedToReceiveAd;
    
    public void onReceiveAd() { if (receiveAd != null) receiveAd(); }
    public void onFailedToReceiveAd() { if (failedToReceiveAd != null) failedToReceiveAd(); }
  }

  public class StartAppAdDisplayListener : StartApp.StartAppWrapper.AdDisplayListener {
    public event Action onAdHidden, onAdDisplayed, onAdClicked;
    
    public void adHidden() { if (onAdHidden != null) onAdHidden(); }
    public void adDisplayed() { if (onAdDisplayed != null) onAdDisplayed(); }
    public void adClicked() { if (onAdClicked != null) onAdClicked(); }
  }
}
