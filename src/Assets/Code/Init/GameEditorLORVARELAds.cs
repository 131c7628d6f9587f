/*
 * Implements LORVARELAds without any ad network. Interstitials and incentivized ads are answered
 * through a Yes/No dialog from DialogFactory, banner requests always fail, and no network counts
 * as initialized. The flags behind these answers can be read and changed from the debug console,
 * whose commands are registered each time it is shown.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code.Init {
  public class GameEditorLORVARELAds : LORVARELAds {
    private readonly DialogFactory factory;
    public IRxVal<bool> interstitialLoading { get; } = RxRef.a(false);
    private IRxRef<Option<AdNetwork>> _bannerShowing;
    private readonly IRxRef<bool> _incentivizedAdAvailable = RxRef.a(true);
    /// <summary>
    /// When false, showInterstitial returns None at once and shows no dialog. It is changed only
    /// through the console commands.
    /// </summary>
    private bool hasInterstitial = true;
    public AdNetworkSignals signals { get; } = AdNetworkSignals.empty;

    public GameEditorLORVARELAds(DialogFactory factory) {
      this.factory = factory;
      _bannerShowing = RxRef.a(F.none<AdNetwork>());

      // This runs on every console show. It registers a query command for each flag and one setter
      // per value in DConsole.bools. The banner setters switch between Some(TestNetwork) and None.
      DConsole.instance.onShow += dc => {
        var r = dc.registrarFor("GameEditorLORVARELAds");
        r.register($"{nameof(hasInterstitial)}?", () => hasInterstitial);
        foreach (var hasInter in DConsole.bools) r.register($"{nameof(hasInterstitial)}={hasInter}", () => hasInterstitial = hasInter);
        r.register($"{nameof(_incentivizedAdAvailable)}?", () => _incentivizedAdAvailable);
        foreach (var available in DConsole.bools)
          r.register($"{nameof(_incentivizedAdAvailable)}={available}", () => _incentivizedAdAvailable.value = available);
        r.register($"{nameof(_bannerShowing)}?", () => _bannerShowing);
        r.register($"{nameof(_bannerShowing)}={true}",
          () => _bannerShowing.value = F.some(AdNetwork.TestNetwork)
        );
        r.register($"{nameof(_bannerShowing)}={false}",
          () => _bannerShowing.value = F.none<AdNetwork>()
        );
      };
    }

    public Future<Option<AdNetwork>> showInterstitial() {
      if (!hasInterstitial) return Future.successful(F.none<AdNetwork>());
      // Answering Yes maps to Some(TestNetwork), and No maps to None.
      return factory
        .createQuestion("Interstitial shown?", "Yes", "No")
        .map(b => b.opt(AdNetwork.TestNetwork));
    }

    public IRxVal<bool> incentivizedAdAvailable => _incentivizedAdAvailable;

    /// <summary>
    /// This always returns Some future, whatever _incentivizedAdAvailable holds, and the future
    /// resolves to the player's dialog answer.
    /// </summary>
    public Option<Future<bool>> showIncentivized() => factory
      .createQuestion("Incentivized ad fully shown?", "Yes", "No")
      .some();

    /// <summary>
    /// Banner requests report failure and leave bannerShowing unchanged, so only the console
    /// commands move it.
    /// </summary>
    public bool showBanner() => false;
    public void hideBanner() {}

    public bool networkInitialized(AdNetwork network) => false;

    public void suicide() { }
    public bool suicided => false;

    public Future<Option<LorvarelOfferwall>> offerwall => Future.successful(F.none<LorvarelOfferwall>());

    public IRxVal<Option<AdNetwork>> bannerShowing => _bannerShowing;
  }
}
