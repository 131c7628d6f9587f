/*
 * End-to-end tests that drive a Play session with text commands and check what the game prints
 * about ads, purchases, the rate-us mascot, feedback posts, the debug console and analytics
 * events. Each test opens a ConfigServer before creating Play and edits the served config files
 * first, so the game starts with those edits; both are disposed when the test ends. The helpers
 * join what Play printed during a command with the view text the command returns, so one string
 * holds both log lines and screen text. Waits are issued as wait commands through run.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class ServicesTests {
    /// What the game printed while it did that, then what it shows.
    static string printed(Func<string> act) {
      var view = "";
      // The lambda stores act's result in view, because Play.printed returns only the printed
      // output; the view text is appended after that output.
      return Play.printed(() => view = act()) + view;
    }

    /// <summary>
    /// Defaults to the FKRs flavor outside the editor; only inTheEditorTheAdsAnswerThroughDialogs
    /// passes editor true.
    /// </summary>
    static string start(Play p, string flavor = "FKRs", bool editor = false) => printed(() => p.start(flavor, editor));
    /// <summary>
    /// All commands run inside one printed call, so their output comes back as one string in the
    /// order they ran.
    /// </summary>
    static string run(Play p, params string[] commands) => printed(() => p.run(commands));

    /// Waits up to 10 s until something of that name can be clicked; returns what was printed meanwhile.
    static string until(Play p, string name) {
      var shown = "";
      // shows is checked before each wait, so if the name is already clickable nothing is run and
      // an empty string comes back; after ten waits the loop stops even if the name never
      // appeared, and the caller's assertion decides.
      for (var i = 0; i < 10 && !shows(name); i++) shown += run(p, "wait 1");
      return shown;
    }

    /// <summary>
    /// A null result from GameHost.find means nothing of that name is there now.
    /// </summary>
    static bool shows(string name) => Host.GameHost.find(name) != null;

    /// <summary>
    /// The click path from the start screen to Level 1 of the Forest world with the Forest Jeep;
    /// cmds splits it on the bars.
    /// </summary>
    const string toLevel1 = "click start|click Forest|click car.Forest Jeep|click Level 1";
    static string[] cmds(string s) => s.Split('|');

    /// The level-finished box of FKRs pays coins, not a car.
    static void coinsOnly(ConfigServer server) {
      var finish = server["fkrs-3.json"]["game"]["level-finish"];
      // With no guaranteed car wins and a base chance of 0, the finish box gives coins, which is
      // where doubleCoins can appear.
      finish["guaranteed-car-winning-after"] = new JsonArray();
      finish["base-car-winning-chance"] = 0;
    }

    [Fact]
    public void bannersInterstitialAndOfferwallShowWhereTheConfigSays() {
      using var server = new ConfigServer();
      using var p = new Play();
      // With the config as served, starting already shows a banner and puts _button on the screen.
      Assert.Contains("[ad] AdMob banner shown", start(p));
      Assert.Contains("_button", p.screen);
      // wait 6 gives the offerwall time to show after the click.
      var clicked = run(p, "click _button", "wait 6");
      Assert.Contains("[ad] Bee7 offerwall shown", clicked);
      // Exactly one handled-show event must appear for one click.
      Assert.Single(Regex.Matches(clicked, "event category=tlpads_offerwall_game_handled_show "));
      Assert.DoesNotContain("_button", run(p, "click start"));
      // The banner is hidden once the level loads.
      Assert.Contains("[ad] AdMob banner hidden", run(p, cmds("click Forest|click car.Forest Jeep|click Level 1")));
      var finished = run(p, "trigger Finish") + until(p, "box");
      // Order matters: the interstitial comes first and the banner returns after it.
      Assert.Matches(@"AdMob interstitial shown[\s\S]*AdMob banner shown", finished);
    }

    /// <summary>
    /// Each row names one network and the bar-separated ad kinds that must be reported shown when
    /// every network list names only that network.
    /// </summary>
    [Theory]
    [InlineData("AdBuddiz", "AdBuddiz interstitial|AdBuddiz rewarded video")]
    [InlineData("AdColony", "AdColony interstitial|AdColony rewarded video")]
    [InlineData("AppLovin", "AppLovin banner|AppLovin interstitial|AppLovin rewarded video")]
    [InlineData("Bee7", "Bee7 offerwall|Bee7 rewarded video")]
    [InlineData("Inneractive", "InneractiveBridge.createBanner|InneractiveBridge.createInterstitial")]
    [InlineData("Kidoz", "Kidoz panel button|Kidoz interstitial")]
    [InlineData("SuperAwesome", "SuperAwesome banner|SuperAwesome interstitial")]
    [InlineData("SuperAwesomeVideo", "SuperAwesome video")]
    [InlineData("Supersonic", "Supersonic interstitial|Supersonic rewarded video")]
    public void eachNetworkCanBeTheConfiguredOne(string network, string ads) {
      using var server = new ConfigServer();
      coinsOnly(server);
      var cfg = server["lorvarel.json"];
      // With all three lists and the banner naming one network, any ad shown must come from it.
      foreach (var key in new[] { "interstitial-networks", "incentivized-networks", "offerwall-networks" }) cfg[key] = new JsonArray(network);
      cfg["banner"]["networks"] = new JsonArray(network);
      // Kidoz's offerwall is its own panel here.
      cfg["kidoz"]["sdk-offerwall-panel-type"] = "BOTTOM";
      cfg["kidoz"]["sdk-offerwall-handle-position"] = "END";
      using var p = new Play();
      // The run passes the banner, the offerwall button, a level load and its finish, so every ad
      // kind in the row gets a chance to show.
      var shown = start(p) + run(p, "click _button") + run(p, cmds(toLevel1)) + run(p, "trigger Finish") + until(p, "doubleCoins");
      // doubleCoins may not appear within the wait; only when it does is it clicked, which asks
      // for a rewarded video.
      if (shows("doubleCoins")) shown += run(p, "click doubleCoins");
      foreach (var ad in ads.Split('|')) Assert.Contains($"[ad] {ad} shown", shown);
      // The Kidoz panel must be enabled before it is disabled.
      if (network == "Kidoz") Assert.Matches(@"sdk_handled action=Enable[\s\S]*sdk_handled action=Disable", shown);
    }

    [Fact]
    public void adsStartAtTheLevelLoadThatTheConfigNames() {
      using var server = new ConfigServer();
      // With 2, the first level load starts no ads and the second one does.
      server["fkrs-3.json"]["game"]["init"]["init-ads-at-nth-level-load"] = 2;
      using var p = new Play();
      var first = start(p) + run(p, cmds(toLevel1)) + run(p, "trigger Finish") + until(p, "box");
      Assert.DoesNotContain("[ad]", first);
      run(p, "click box");
      // box leads to next, and clicking next makes the second level load.
      until(p, "next");
      var second = run(p, "click next", "trigger Finish") + until(p, "box");
      Assert.Contains("[ad] AdMob interstitial shown", second);
    }

    [Fact]
    public void noAdsStopsBannersAndInterstitialsButNotRewardedVideos() {
      using var server = new ConfigServer();
      using var p = new Play();
      start(p);
      // Approval is undone in finally, so later runs don't keep approved purchases even if a
      // command throws.
      Store.BillingService.approvePurchases();
      // The purchase passes the parental gate, so the right answer is worked out from the current
      // screen text.
      try { run(p, "click noAds", "click _buyOneItem"); run(p, "click " + Play.gateAnswer(p.screen)); }
      finally { Store.BillingService.reset(); }
      Assert.DoesNotContain("noAds", p.screen);
      // Rewarded videos still show after noAds is bought.
      Assert.Contains("[ad] AppLovin rewarded video shown", run(p, "click start", "click Desert", "click _watchAd"));
      var shown = run(p, "click car.Desert Jeep", "click Level 1", "trigger Finish") + until(p, "box");
      // Banners and interstitials are off, so no ad line at all may appear through the level and
      // its finish.
      Assert.DoesNotContain("[ad]", shown);
    }

    [Fact]
    public void adsEnabledNeverShowsNone() {
      using var server = new ConfigServer();
      server["lorvarel.json"]["ads-enabled-when"] = "never";
      using var p = new Play();
      var shown = start(p) + run(p, cmds(toLevel1)) + run(p, "trigger Finish") + until(p, "box");
      Assert.DoesNotContain("[ad]", shown);
    }

    [Fact]
    public void inTheEditorTheAdsAnswerThroughDialogs() {
      using var server = new ConfigServer();
      using var p = new Play();
      start(p, editor: true);
      // In the editor the rewarded ad is a yes-or-no dialog instead of a network ad.
      Assert.Contains("Incentivized ad fully shown?", run(p, "click start", "click Desert", "click _watchAd"));
      // No means the ad was not fully shown, so the world-unlock screen stays.
      Assert.Contains("screen: worldUnlock", run(p, "click No"));
      // Yes counts as a full view and unlocks the Desert Jeep.
      Assert.Contains("car.Desert Jeep", run(p, "click _watchAd", "click Yes"));
      run(p, "click car.Desert Jeep", "click Level 1", "trigger Finish");
      Assert.Contains("Interstitial shown?", until(p, "Yes"));
    }

    [Fact]
    public void theParentalGateLetsOnlyTheRightAnswerThrough() {
      using var server = new ConfigServer();
      using var p = new Play();
      start(p);
      var gate = run(p, "click start", "click Desert", "click _buyOneItem");
      // The pattern takes six numbers each followed by " | ", then a one-digit factor times 5; for
      // "texts: 10 | 25 | 3 | 40 | 7 | 15 | 3 x 5 = ?" group 1 is "10 | 25 | 3 | 40 | 7 | 15 | ",
      // which splits into six entries once the empty tail is dropped.
      var numbers = Regex.Match(gate, @"texts: ((?:\d+ \| ){6})\d x 5 = \?").Groups[1].Value.Split(" | ", StringSplitOptions.RemoveEmptyEntries);
      Assert.Equal(6, numbers.Length);
      Assert.Contains(Play.gateAnswer(gate).ToString(), numbers);
      // Any choice other than the answer must be refused and start no purchase.
      var wrong = run(p, "click " + numbers.First(n => n != Play.gateAnswer(gate).ToString()));
      Assert.Contains("Wrong answer", wrong);
      Assert.DoesNotContain("Store: purchase", wrong);
    }

    [Fact]
    public void afterThePlayTimeKeptInPrefsTheMascotAsksAndYesOpensTheStore() {
      using var server = new ConfigServer();
      // The mascot asks only after 60 seconds of play in total.
      server["fkrs-3.json"]["game"]["rate-us"]["delay-seconds"] = 60;
      using var p = new Play();
      void finishLevel() { start(p); run(p, cmds(toLevel1)); run(p, "trigger Finish"); until(p, "box"); }
      finishLevel();
      // Three seconds after the first level is far short of 60, so nothing asks yet.
      Assert.DoesNotContain("Do you like this game?", run(p, "wait 3"));
      run(p, "wait 60");
      // The play time counted so far is written to the prefs file.
      Assert.Contains("total-time-v2", File.ReadAllText(p.prefs));
      // The next start counts the play time kept in prefs.
      finishLevel();
      Assert.Contains("Do you like this game?", run(p, "wait 3"));
      Assert.Contains("Do you like this game? | No | Yes", run(p, "click mascotPosSmall"));
      Assert.Contains("Do you want to rate this game?", run(p, "click Yes"));
      run(p, "click Yes");
      // Yes opens the store page through the engine's URL opener.
      Assert.Contains("market://details?id=com.beltelor.game", EngineHost.openedUrls);
      Assert.Contains("Thank you!", run(p, "wait 2"));
      // Answered once, it asks no more.
      finishLevel();
      Assert.DoesNotContain("Do you like this game?", run(p, "wait 3"));
    }

    [Fact]
    public void noLeadsToTheFeedbackFormPostedToTheConfigsUrl() {
      using var server = new ConfigServer();
      using var p = new Play();
      start(p);
      Assert.Contains("Where can we improve?", run(p, "click rateUsButton", "click mascotPosSmall", "click No"));
      // Blank feedback is not sent.
      Assert.Contains("Thank you!", run(p, "click Submit"));
      Assert.Empty(server.posted);
      run(p, "click Close", "click rateUsButton", "click mascotPosSmall", "click No", "type Too few levels", "click Submit");
      var post = Assert.Single(server.posted);
      // The text is sent after the flavor in brackets, together with a client_id field.
      Assert.Contains("data=[FKRs] Too few levels", post);
      Assert.Contains("client_id=", post);
    }

    [Fact]
    public void theConsoleListsTheRegisteredCommandsAndRunsOne() {
      using var server = new ConfigServer();
      using var p = new Play();
      start(p);
      var list = run(p, "console");
      // The listing groups commands under their category, separated by bars.
      Assert.Contains("Game: Show RateUs | Short info dialog | Chained dialog", list);
      Assert.Contains("AdMob: Show config", list);
      Assert.Contains("Works fine!", run(p, "console Game Short info dialog"));
      // Create and Load run first, so Has Interstitial? answers True.
      Assert.Contains("console: True", run(p, "console AdMob Create Interstitial", "console AdMob Load Interstitial", "console AdMob Has Interstitial?"));
    }

    [Fact]
    public void everyReportedEventReachesGoogleAnalyticsAndFirebase() {
      using var server = new ConfigServer();
      using var p = new Play();
      var shown = start(p) + run(p, "click noAds", "click _buyOneItem");
      shown += run(p, "click " + Play.gateAnswer(p.screen), "click Close", "click backButton(Clone)") + run(p, cmds(toLevel1));
      // wait 6 lets the events that follow the finish box be reported.
      shown += run(p, "trigger Finish") + until(p, "box") + run(p, "wait 6");
      // Each event must reach both services, each in its own log format.
      foreach (var e in new[] { "ui_button_click", "world_selected", "car_selected", "level_started", "level_finished", "iap_purchase",
                 "parental_gate", "tlpads_ad_network_init", "tlpads_try_show_ad" }) {
        Assert.Contains($"[GA] event category={e} ", shown);
        Assert.Contains($"[Firebase] {e} ", shown);
      }
      // Screen views and loader timing are logged by both services too, under their own names.
      Assert.Contains("[GA] appview screen=World Select", shown);
      Assert.Contains("[Firebase] screen_view name=World Select", shown);
      Assert.Contains("[GA] timing category=loader_timing", shown);
      Assert.Contains("[Firebase] loader_timing", shown);
    }
  }
}
