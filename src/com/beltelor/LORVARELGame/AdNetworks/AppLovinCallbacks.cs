/*
 * Receives AppLovin SDK event strings on a Unity component and re-raises them as typed C# events.
 * Each string first goes unchanged to eventReceived, then is compared exactly against the known
 * names, and a string that matches none raises nothing more. Load events carry a success flag. A
 * reward-info string is split into an amount and a currency before its event fires.
 */
using System;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.LORVARELGame.AdNetworks {
  internal class AppLovinCallbacks : MonoBehaviour {
    public event Action<string>
      eventReceived;

    public event Action<bool>
      onInterstitialLoad, onRewardedLoad;

    /// <summary>
    /// Carries the amount and currency parsed from a reward-info event string.
    /// </summary>
    public delegate void RewardInfoApproved(int amount, string currency);

    public event Action
      onInterstitialDisplayed, onRewardedDisplayed, // ad displayed
      onAdClicked,                                  // ad clicked by user
      onInterstitialHidden, onRewardedHidden, // ad closed
      onVideoBegan, onVideoStopped,                 // video events
      onRewardApproved, onRewardRejected, onRewardTimeout, onUserClosedEarly; // incentivized events

    public event RewardInfoApproved onRewardInfoApproved;

    /// <summary>
    /// The exact comparisons run first, so REWARDAPPROVED is handled before the prefix check for
    /// REWARDINFOAPPROVED is reached.
    /// </summary>
    void onAppLovinEventReceived(string evt) {
      eventReceived?.Invoke(evt);
      if (evt == "LOADEDINTER") onInterstitialLoad?.Invoke(true);
      else if (evt == "LOADINTERFAILED") onInterstitialLoad?.Invoke(false);
      else if (evt == "LOADEDREWARDED") onRewardedLoad?.Invoke(true);
      else if (evt == "LOADREWARDEDFAILED") onRewardedLoad?.Invoke(false);
      else if (evt == "DISPLAYEDINTER") onInterstitialDisplayed?.Invoke();
      else if (evt == "DISPLAYEDREWARDED") onRewardedDisplayed?.Invoke();
      else if (evt == "CLICKED") onAdClicked?.Invoke();
      else if (evt == "HIDDENINTER") onInterstitialHidden?.Invoke();
      else if (evt == "HIDDENREWARDED") onRewardedHidden?.Invoke();
      else if (evt == "VIDEOBEGAN") onVideoBegan?.Invoke();
      else if (evt == "VIDEOSTOPPED") onVideoStopped?.Invoke();
      else if (evt == "REWARDAPPROVED") onRewardApproved?.Invoke();
      else if (evt == "REWARDREJECTED") onRewardRejected?.Invoke();
      else if (evt == "REWARDTIMEOUT") onRewardTimeout?.Invoke();
      else if (evt == "USERCLOSEDEARLY") onUserClosedEarly?.Invoke();
      else if (evt.StartsWith("REWARDINFOAPPROVED")) {
        // Fields are separated by '|'. For REWARDINFOAPPROVED|5|gold the amount is 5 and the
        // currency is gold.
        var splits = evt.Split('|');
        var amount = splits[1].parseInt();
        // If the amount is not an integer, a warning is logged and onRewardInfoApproved is not
        // raised.
        if (amount.isLeft) {
          Log.warn($"Can't parse amount from '{evt}': {amount}");
          return;
        }
        var currency = splits[2];
        onRewardInfoApproved?.Invoke(amount.rightValue.get, currency);
      }
    }
  }
}
