/*
 * Drives the game through Play's text commands to check its economy: store purchases behind the
 * parental gate, coins spent on worlds and lottery cars, rewarded videos, daily and timed unlocks,
 * the win reward box and Advanced's fuel. Each test builds a Play, starts a flavor, runs commands
 * and reads the returned screen text with regexes, where wallet and fuel parse the coin count and
 * the fuel icons. ConfigServer instances change remote config values for one test, and saved fills
 * the prefs before the game starts. BillingService is reset around every test, and purchases come
 * back unpaid unless a test approves them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using com.beltelor.LORVARELLib.Data;
using Host;
using Store;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  /// Unlocks, purchases, coins, the lottery and fuel; each test on a new store account.
  public class EconomyTests : IDisposable {
    public EconomyTests() => BillingService.reset();
    public void Dispose() {
      BillingService.reset();
      // Puts the platform back after the iPhone test switches it, so every other test runs as
      // Android.
      EngineHost.platform = RuntimePlatform.Android;
    }

    /// Answers the parental gate's question.
    static string gate(Play p) => p.run("click " + Play.gateAnswer(p.screen));

    /// The player's saved prefs before the game starts: coins, unlocked cars.
    static void saved(Play p, int coins, params string[] unlockedCars) {
      // Drops the prefs the last test left loaded, which would be saved along into this file.
      EngineHost.reset();
      // prefsPath is set before the prefs are written, so the coins and unlocks land in this
      // Play's own prefs file, which the game started next uses.
      EngineHost.prefsPath = p.prefs;
      // integer and boolean take a key and a default; setting value overwrites it, so saved(p,
      // 1600) gives the game 1600 coins at start.
      PrefVal.player.integer("currency-total", 0).value = coins;
      // Car keys take the form car|car.<name>|unlocked, so "Forest Truck" becomes car|car.Forest
      // Truck|unlocked.
      foreach (var car in unlockedCars) PrefVal.player.boolean($"car|car.{car}|unlocked", false).value = true;
    }

    /// Lets the game run until it shows what the pattern matches, 20 s at most; returns that.
    static string until(Play p, string pattern) {
      // Each pass runs one second of game time; after 20 passes without a match it stops.
      for (var i = 0; i < 20 && !Regex.IsMatch(p.screen, pattern); i++) p.run("wait 1");
      // Regex.Match gives an empty Value when nothing matched, so callers use Assert.NotEmpty
      // where the text must appear.
      return Regex.Match(p.screen, pattern).Value;
    }

    /// <summary>
    /// The wallet is the first number after "other:", whitespace and "texts: "; int.Parse throws
    /// when the view shows no wallet.
    /// </summary>
    static int wallet(string view) => int.Parse(Regex.Match(view, @"other:\s+texts: (\d+)").Groups[1].Value);

    /// <summary>
    /// Counts each "fuel" item in the view's lists: the word must follow ": " or "| " and end at "
    /// |", a line break or the end, so a full tank counts 5.
    /// </summary>
    static int fuel(string view) => Regex.Matches(view, @"(?<=[:|] )fuel(?= \||\n|$)").Count;

    /// <summary>
    /// A locked Desert opens desertUnlock when clicked; an open Desert shows desertCars instead.
    /// </summary>
    const string desertUnlock = "screen: worldUnlock", desertCars = "car.Desert Jeep";

    /// <summary>
    /// Each row gives a flavor, the SKU the store must log and the commands leading to the
    /// purchase, of which the last must open the parental gate.
    /// </summary>
    [Theory]
    [InlineData("FKRs", "fkrs.world.desert", "click start", "click Desert", "click _buyOneItem")]
    [InlineData("FKRs", "fkrs.car.Forest Truck", "click start", "click Forest", "click car.Forest Truck", "click _buyOneItem")]
    [InlineData("FKRs", "fkrs.noads", "click noAds", "click _buyOneItem")]
    [InlineData("FKRs", "fkrs.all", "click start", "click buyAll")]
    [InlineData("FKRs", "fkrs.coins1", "click buyCoins", "click coins1")]
    [InlineData("Pony", "pony.all", "click start", "click Unicorn")]
    public void storePurchaseGoesThroughTheParentalGateAndEndsUnpaid(string flavor, string sku, params string[] commands) {
      using var p = new Play();
      p.start(flavor);
      // First line of the view before the purchase, which Close must bring back after the failure
      // message.
      var where = p.run(commands.SkipLast(1).ToArray()).Split('\n')[0];
      Assert.Contains("screen: parentalGate", p.run(commands.Last()));
      Assert.Contains($"Store: purchase {sku}: unpaid", Play.printed(() => gate(p)));
      Assert.Contains("Purchase failed.", p.screen);
      Assert.Equal(where, p.run("click Close").Split('\n')[0]);
    }

    [Fact]
    public void approvedPurchaseUnlocksWhatItPaidForForGood() {
      using var p = new Play();
      p.start();
      // Only after approval does the gate lead to a paid purchase.
      BillingService.approvePurchases();
      p.run("click start", "click Desert", "click _buyOneItem");
      Assert.Contains("Store: purchase fkrs.world.desert: paid", Play.printed(() => gate(p)));
      Assert.Contains("screen: worldSelect", p.screen);
      Assert.Contains(desertCars, p.run("click Desert"));
      // A new start reads the saved state, so Desert's cars showing here prove the unlock lasts.
      p.start();
      Assert.Contains(desertCars, p.run("click start", "click Desert"));
    }

    [Fact]
    public void ponysApprovedBuyAllUnlocksEverySkinAndWorldForGood() {
      using var p = new Play();
      p.start("Pony");
      BillingService.approvePurchases();
      p.run("click start", "click buyAll");
      Assert.Contains("Store: purchase pony.all: paid", Play.printed(() => gate(p)));
      p.start("Pony");
      var customize = p.run("click start");
      // After buying everything, the customize screen has no locked skin and no buyAll offer, and
      // Desert's levels open without a gate.
      Assert.DoesNotContain("locked", customize);
      Assert.DoesNotContain("buyAll", customize);
      Assert.Contains("screen: levelSelect", p.run("click play", "click Desert"));
    }

    [Fact]
    public void aNewDeviceGetsWhatTheAccountOwnsAtStartOnAndroidAndFromTheSettingsOnIPhone() {
      // The store account lives on across the Plays of this test, since BillingService is reset
      // only in the constructor and Dispose.
      using (var first = new Play()) {
        first.start();
        BillingService.approvePurchases();
        first.run("click start", "click Desert", "click _buyOneItem");
        gate(first);
      }
      using (var android = new Play()) {
        android.start();
        Assert.Contains(desertCars, android.run("click start", "click Desert"));
      }
      // An iPhone, where purchases come back only when the player asks.
      EngineHost.platform = RuntimePlatform.IPhonePlayer;
      using var p = new Play();
      p.start();
      Assert.Contains(desertUnlock, p.run("click start", "click Desert"));
      // Two Escapes go back from Desert's unlock screen through the world select to the start
      // screen, where the settings button is.
      p.run("key Escape", "key Escape", "click settingsButton(Clone)");
      Assert.Contains("fkrs.world.desert", Play.printed(() => p.run("click restorePurchases")));
      Assert.Contains(desertCars, p.run("click close", "click start", "click Desert"));
    }

    [Fact]
    public void watchedVideoUnlocksAWorldForTheConfiguredTimeThenTimeIsOverDuringPlay() {
      using var server = new ConfigServer();
      // The world unlock lasts 2 s here; after the video the level starts and 2.1 s of real time
      // pass, so at the finish the unlock has run out, the game shows Time over and Desert is
      // locked again.
      server["fkrs-3.json"]["game"]["general-kids"]["world-unlock-duration-seconds"] = 2;
      using var p = new Play();
      p.start();
      Assert.Contains("_watchAd", p.run("click start", "click Desert"));
      Assert.Contains("AppLovin rewarded video shown", Play.printed(() => p.run("click _watchAd")));
      Assert.Contains(desertCars, p.screen);
      Assert.Contains(desertCars, p.run("key Escape", "click Desert"));
      p.run("click car.Desert Jeep", "click Level 1", "hold goButton 1");
      Thread.Sleep(2100);
      p.run("trigger Finish");
      Assert.NotEmpty(until(p, "Time over"));
      Assert.Contains(desertUnlock, p.screen);
    }

    [Fact]
    public void dailyUnlockOpensTodaysWorldUntilMidnightWhenTheConfigTurnsItOn() {
      // Today's world alternates with the day of the year: an even day gives Forest, an odd one
      // Desert.
      var today = new[] { "Forest", "Desert" }[DateTime.Now.DayOfYear % 2];
      // Reads the unlocked-until pref of today's world, MinValue when it was never set.
      DateTime until(Play p) => PrefVal.player.dateTime($"world|{today}|unlocked-until", DateTime.MinValue).value;
      using (var off = new Play()) {
        off.start();
        // With the default config the daily unlock is off, so that time is already past.
        Assert.True(until(off) < DateTime.Now);
      }
      using var server = new ConfigServer();
      server["fkrs-3.json"]["game"]["general-kids"]["day-unlocks"] = true;
      using var p = new Play();
      p.start();
      // With day-unlocks on, the pref must be the coming midnight, to within a second either way.
      Assert.InRange((DateTime.Today.AddDays(1) - until(p)).TotalSeconds, -1, 1);
      // Only Desert's cars are checked, through desertCars.
      if (today == "Desert") Assert.Contains(desertCars, p.run("click start", "click Desert"));
    }

    [Fact]
    public void payingCoinsForAWorldAsksFirstThenTakesThemAndUnlocksForGood() {
      using var p = new Play();
      saved(p, 1600);
      p.start();
      var asked = p.run("click start", "click Desert", "click _buyWithCoins");
      Assert.Contains("Are you sure you want to spend 1000 coins to buy this world?", asked);
      // No keeps all 1600 coins and the unlock screen; Yes then takes the 1000 of the question,
      // leaving 600.
      Assert.Equal(1600, wallet(p.run("click No")));
      Assert.Contains(desertUnlock, p.screen);
      var bought = p.run("click _buyWithCoins", "click Yes");
      Assert.Contains(desertCars, bought);
      Assert.Equal(600, wallet(bought));
      p.start();
      Assert.Contains(desertCars, p.run("click start", "click Desert"));
    }

    [Fact]
    public void tooFewCoinsForAWorldLeadToTheCoinShopAndABigEnoughPackResumesThePurchase() {
      using var p = new Play();
      saved(p, 500);
      p.start();
      // 500 coins fall short of the world's 1000, so the game offers the coin shop.
      Assert.Contains("Not enough coins.", p.run("click start", "click Desert", "click _buyWithCoins"));
      var shop = p.run("click Yes");
      Assert.Contains("screen: buyCoinsScreen", shop);
      Assert.Contains("100 | €0.99 | 500 | + 100 free! | €3.99", shop);
      // Once left without buying, then back again.
      p.run("click closeButton", "click _buyWithCoins", "click Yes");
      BillingService.approvePurchases();
      p.run("click coins1");
      gate(p);
      // After the approved pack, the game reopens the question on its own, exactly once, within 5
      // s: 500 plus the pack's 600 gives 1100, and Yes leaves 100.
      var resumed = p.run("wait 5");
      Assert.Single(Regex.Matches(resumed, "Are you sure you want to spend 1000 coins"));
      Assert.Equal(1100, wallet(resumed));
      Assert.Equal(100, wallet(p.run("click Yes")));
    }

    [Fact]
    public void theSurpriseBoxOpensTheLotteryWhoseBoxesEachUnlockACar() {
      using var p = new Play();
      saved(p, 800);
      p.start();
      // Buying a Forest car with coins goes through the surprise box.
      p.run("click start", "click Forest", "click car.Forest Truck", "click _buyWithCoins");
      Assert.Contains("screen: lotteryScreen", p.run("click buyBoxButton"));
      var first = p.run("click box(Clone)");
      // Opening a box costs 250, from 800 down to 550, and wins the Truck or the Buggy at random.
      Assert.Equal(550, wallet(first));
      var won = Regex.Match(first, @"car\.Forest (Truck|Buggy)").Value;
      var shown = p.run("wait 3");
      // Whichever car the box gave, the other stays on offer for 500, which leaves 50 of the 550.
      var other = won.EndsWith("Truck") ? "car.Forest Buggy" : "car.Forest Truck";
      Assert.Contains(other + " | 500", shown);
      Assert.Equal(50, wallet(p.run("click " + other)));
      p.run("click greatButton", "wait 2", "key Escape");
      // Both cars now lead straight to the level select, so both are unlocked.
      Assert.Contains("screen: levelSelect", p.run("click car.Forest Truck"));
      Assert.Contains("screen: levelSelect", p.run("key Escape", "click car.Forest Buggy"));
    }

    [Fact]
    public void aLaterLotteryShowsABoxForEachLockedCarAgain() {
      using var p = new Play();
      saved(p, 800, "Forest Truck");
      // With Forest Truck and the Desert world already unlocked, the Forest lottery shows one box
      // and the Desert one two.
      PrefVal.player.boolean("world|Desert|unlocked", false).value = true;
      p.start();
      var one = p.run("click start", "click Forest", "click car.Forest Buggy", "click _buyWithCoins", "click buyBoxButton");
      Assert.Single(Regex.Matches(one, @"box\(Clone\)"));
      p.run("click box(Clone)", "wait 3", "click greatButton", "wait 2", "key Escape", "key Escape", "click Desert");
      var two = p.run("click car.Desert Truck", "click _buyWithCoins", "click buyBoxButton");
      Assert.Equal(2, Regex.Matches(two, @"box\(Clone\)").Count);
    }

    [Fact]
    public void tooFewCoinsForTheBoxOrALotteryCarAskToBuyMoreAndNeverGoBelowZero() {
      using var p = new Play();
      saved(p, 250);
      p.start();
      p.run("click start", "click Forest", "click car.Forest Truck", "click _buyWithCoins", "click buyBoxButton", "click box(Clone)", "wait 3");
      // 250 coins pay for exactly one box, leaving 0.
      Assert.Equal(0, wallet(p.screen));
      var other = Regex.Match(p.screen, @"(car\.Forest \w+) \| 500").Groups[1].Value;
      var asked = p.run("click " + other);
      Assert.Contains("Not enough coins.", asked);
      // The other car costs 500, so the click asks for more coins and the wallet stays at 0
      // instead of going negative.
      Assert.Equal(0, wallet(asked));
      Assert.Contains("screen: buyCoinsScreen", p.run("click Yes"));
      p.run("click closeButton", "click greatButton", "wait 2", "key Escape");
      // Leaving the shop without buying keeps that car locked, and with 0 coins the box can't be
      // paid either.
      Assert.Contains("screen: carUnlock", p.run("click " + other));
      Assert.Contains("Not enough coins.", p.run("click _buyWithCoins", "click buyBoxButton"));
    }

    [Fact]
    public void theFirstWinsRewardBoxHoldsACarThatItUnlocks() {
      using var server = new ConfigServer();
      // Cars are guaranteed on wins 1 and 2 here, and both wins of this test give the Truck or the
      // Buggy.
      server["fkrs-3.json"]["game"]["level-finish"]["guaranteed-car-winning-after"] = new JsonArray(1, 2);
      using var p = new Play();
      p.start();
      p.run("click start", "click Forest", "click car.Forest Jeep", "click Level 1", "hold goButton 2", "trigger Finish");
      var car = until(p, @"car\.Forest (Truck|Buggy)");
      Assert.NotEmpty(car);
      // Scale of the won car as the reward box shows it, compared with the second win's car.
      var size = GameHost.find(car).transform.localScale;
      until(p, "homeOnWin");
      p.run("click homeOnWin");
      // The won car is unlocked: clicking it goes straight to the level select.
      Assert.Contains("screen: levelSelect", p.run("click " + car));
      // The second win's car shows at the same size.
      p.run("click Level 1", "hold goButton 2", "trigger Finish");
      Assert.Equal(size, GameHost.find(until(p, @"car\.Forest (Truck|Buggy)")).transform.localScale);
    }

    [Fact]
    public void theRewardBoxCountsTheCoinsOfAWinIntoTheWallet() {
      using var p = new Play();
      saved(p, 0, "Forest Truck", "Forest Buggy");
      p.start();
      // The wallet in a corner, where the coins fly to.
      UnityEngine.Object.FindObjectOfType<Assets.Code.Currency.GameCoinsView>().icon.position = new Vector3(400, 300);
      p.run("click start", "click Forest", "click car.Forest Jeep", "click Level 1", "hold goButton 10", "trigger Finish");
      until(p, "homeOnWin");
      // The reward line reads a time in seconds, " | ", then the coins won, and group 1 takes the
      // coins.
      var won = int.Parse(Regex.Match(p.screen, @"\d+s \| (\d+)").Groups[1].Value);
      Assert.True(won > 0);
      // Starting from 0 coins, the wallet after home holds exactly the coins won.
      Assert.Equal(won, wallet(p.run("click homeOnWin")));
      // The next win reuses the coins: each scatters from the box again, within 225 of it.
      p.run("click car.Forest Jeep", "click Level 1", "hold goButton 10", "trigger Finish");
      var shown = new List<GameObject>();
      var flown = 0;
      // Steps one frame at a time, at most 1200 frames, until homeOnWin appears.
      for (var i = 0; i < 20 * 60 && GameHost.find("homeOnWin") == null; i++) {
        EngineHost.step();
        var coins = GameHost.live().Where(c => c.name == "coinPrefab(Clone)").ToList();
        // Only coins not live in the previous step are checked and counted, so a coin object
        // hidden and shown again counts again; all 15 showings must start within 225 of the box.
        foreach (var coin in coins.Except(shown)) {
          Assert.InRange(coin.transform.localPosition.magnitude, 0, 225);
          flown++;
        }
        shown = coins;
      }
      Assert.Equal(15, flown);
    }

    [Fact]
    public void aRewardedVideoDoublesTheCoinsOfTheRewardBox() {
      using var server = new ConfigServer();
      using var p = new Play();
      saved(p, 0, "Forest Truck", "Forest Buggy");
      p.start();
      p.run("click start", "click Forest", "click car.Forest Jeep", "click Level 1", "hold goButton 10", "trigger Finish");
      until(p, "doubleCoins");
      var won = int.Parse(Regex.Match(p.screen, @"\d+s \| (\d+)").Groups[1].Value);
      Assert.Contains("AppLovin rewarded video shown", Play.printed(() => p.run("click doubleCoins")));
      until(p, "homeOnWin");
      // From 0 coins, the video watched before home doubles what the box showed.
      Assert.Equal(2 * won, wallet(p.run("click homeOnWin")));
    }

    /// Advanced: to the first level's start, from the start screen.
    static void toLevel1(Play p) => p.run("click start", "click Forest", "click car.Forest Jeep", "click Level 1", "click playButton");

    [Fact]
    public void eachLevelStartUsesFuelAndWithNoneTheRefillPanelOpensWhereBuyingEndsUnpaidAndAVideoGivesOne() {
      using var server = new ConfigServer();
      using var p = new Play();
      p.start("Advanced");
      // Another world's level select comes and goes first.
      Assert.Equal(5, fuel(p.run("click start", "click Desert", "key Escape", "click Forest", "click car.Forest Jeep")));
      p.run("click Level 1", "click playButton", "trigger kill zone");
      until(p, "homeOnLose");
      // Starting Level 1 used one fuel, taking the tank from 5 to 4.
      Assert.Equal(4, fuel(p.run("click homeOnLose")));
      p.run("click Level 1", "click playButton");
      // The second start leaves 3; the first three restarts use 2, 1 and 0, and the fourth, with
      // none left, opens the refill panel instead.
      for (var i = 0; i < 4; i++) {
        p.run("trigger kill zone");
        until(p, "restartOnLose");
        p.run("click restartOnLose");
      }
      Assert.Contains("buyRefill", p.screen);
      Assert.Equal(0, fuel(p.screen));
      // With no approval the refill purchase is unpaid; a video after closing the failure message
      // gives exactly one fuel and closes the panel.
      Assert.Contains("Store: purchase advanced.fuel: unpaid", Play.printed(() => p.run("click buyRefill")));
      Assert.Contains("Purchase failed.", p.screen);
      Assert.Contains("AppLovin rewarded video shown", Play.printed(() => p.run("click Close", "click watchVideo")));
      Assert.Equal(1, fuel(p.screen));
      Assert.DoesNotContain("buyRefill", p.screen);
    }

    [Fact]
    public void theFreeRefillFillsTheTankWhenTheConfigOffersIt() {
      using var server = new ConfigServer();
      server["advanced-2.json"]["game"]["advanced"]["free-refills"] = true;
      using var p = new Play();
      p.start("Advanced");
      toLevel1(p);
      // With free-refills on, the refill panel offers a free refill but no purchase, and taking it
      // fills the tank back to 5.
      p.run("trigger kill zone", "wait 3", "click homeOnLose", "click refillButton");
      Assert.DoesNotContain("buyRefill", p.screen);
      Assert.Equal(5, fuel(p.run("click freeRefill")));
    }

    /// Sleeps until then, never a negative span on a slow machine.
    static void sleepUntil(DateTime time) {
      var span = time - DateTime.Now;
      // Thread.Sleep throws for a negative span other than -1 ms, so a time already past sleeps
      // not at all.
      if (span > TimeSpan.Zero) Thread.Sleep(span);
    }

    [Fact]
    public void fuelComesBackOneAtATimeEachFuelWait() {
      using var server = new ConfigServer();
      server["advanced-2.json"]["game"]["advanced"]["fuel-wait-seconds"] = 4;
      using var p = new Play();
      p.start("Advanced");
      toLevel1(p);
      // Taken just before the first level start, so the marks below count from the first fuel use.
      var firstUsed = DateTime.Now;
      p.run("trigger kill zone", "wait 3", "click restartOnLose", "trigger kill zone", "wait 3", "click homeOnLose");
      Assert.Equal(3, fuel(p.screen));
      // With 4 s per fuel, one fuel is back 5.5 s after the first use (3 becomes 4), and a second
      // one by 9.5 s (4 becomes 5).
      sleepUntil(firstUsed.AddSeconds(5.5));
      Assert.Equal(4, fuel(p.run("wait 1", "key Escape", "click car.Forest Jeep")));
      sleepUntil(firstUsed.AddSeconds(9.5));
      Assert.Equal(5, fuel(p.run("wait 1", "key Escape", "click car.Forest Jeep")));
    }
  }
}
