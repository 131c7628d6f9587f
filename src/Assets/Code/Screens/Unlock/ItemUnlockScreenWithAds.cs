/*
 * Adds a watch-ad button to the unlock screen. watchedIncentivized is pushed once an incentivized
 * ad completes as watched, or immediately when testing shortcuts allow faking a watch.
 */
using Assets.Code.Utils;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Unlock {
  public class ItemUnlockScreenWithAds : ItemUnlockScreen {
    [SerializeField, UnityEngine.Serialization.FormerlySerializedAs("watchAds")]
    UIClickForwarder _watchAd;

    public UIClickForwarder watchAd { get { return _watchAd; } }

    /// <summary>
    /// Emits one Unit for each watched or faked ad.
    /// </summary>
    readonly Subject<Unit> _watchedIncentivized = new Subject<Unit>();
    public IObservable<Unit> watchedIncentivized { 
      get { return _watchedIncentivized; } 
    }

    Option<LORVARELAds> adsOpt;

    protected override void init() {
      base.init();
      // The button is visible when ads wired before this have an incentivized ad, or when testing
      // shortcuts allow faking a watched ad.
      _watchAd.gameObject.SetActive(allowFakeWatchingAds || adsOpt.exists(ads => ads.incentivizedAdAvailable.value));
      _watchAd.onClick.subscribe(_ => {
        // The fold yields true only when an ads object exists and actually started an ad; a fake
        // watch can be pushed only in the other case.
        if (!adsOpt.fold(false, ads => 
          ads.showIncentivized().fold(false, f => {
            f.onComplete(watched => {
              // A skipped or failed ad pushes nothing.
              if (watched) _watchedIncentivized.push(Unit.instance);
            });
            return true;
          })
        ) && allowFakeWatchingAds) {
          _watchedIncentivized.push(Unit.instance);
        }
      });
    }

    public void init(LORVARELAds ads) {
      this.adsOpt = ads.some();
      // Visibility follows ad availability from now on, whether this comes before or after
      // init().
      ads.incentivizedAdAvailable.subscribe(hasInc => {
        _watchAd.gameObject.SetActive(hasInc || allowFakeWatchingAds);
      });
    }

    /// <summary>
    /// This is read on every use, so toggling the testing shortcuts takes effect without calling
    /// init again.
    /// </summary>
    static bool allowFakeWatchingAds => TestingShortcuts.enabled;

    public override bool hasActiveButtons {
      get {
        // Counts the watch-ad button alongside the purchase buttons.
        return base.hasActiveButtons || 
          _watchAd.gameObject.activeSelf;
      }
    }
  }
}
