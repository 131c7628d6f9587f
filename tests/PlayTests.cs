/*
 * Plays the levels of Forest in each flavor through Play's commands, checking the play screen, the
 * level finished screen and the progress that is saved. toLevels and playLevel walk each flavor's
 * own menu path, where Advanced needs an extra playButton click; finish and settle wait for the
 * finished screen's buttons, and clicks, locked and car parse the view text. Some tests also look
 * into the scene through SceneManager, FindObjectsOfType and PlayScreen's instance, and one puts a
 * static setting back by reflection so the other tests don't see it.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Code;
using Assets.Code.Screens;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests {
  /// Playing a level from the start: load, drive, meet the level's objects, win or lose, the level
  /// finished screen and its buttons, and the progress that lasts.
  public class PlayTests {
    /// From the start screen to the play screen of a level of Forest, the way each flavor goes.
    static string toLevel(Play p, string flavor, int level) {
      toLevels(p, flavor);
      return playLevel(p, flavor, level);
    }

    static string playLevel(Play p, string flavor, int level) {
      p.run($"click Level {level}");
      // In Advanced a level's click still needs playButton to start it; in the other flavors the
      // level click starts the level.
      return flavor == "Advanced" ? p.run("click playButton") : p.screen;
    }

    /// <summary>
    /// Pony reaches Forest's levels through customize and play; the other flavors pick Forest and
    /// then the Jeep.
    /// </summary>
    static string toLevels(Play p, string flavor) =>
      p.run(flavor == "Pony" ? new[] { "click start", "click play", "click Forest" } : new[] { "click start", "click Forest", "click car.Forest Jeep" });

    /// Crosses the finish and waits out the delay and the screen's animations.
    static string finish(Play p) {
      p.run("trigger Finish");
      return settle(p);
    }

    /// Waits until the level finished screen shows its buttons and has counted up its numbers.
    static string settle(Play p) {
      // Up to 20 waits of 1 s, until a next or restartOnLose button can be clicked, whether the
      // level was won or lost; then 2 s more for the counting.
      for (var i = 0; i < 20 && !clicks(p.screen).Any(c => c == "next" || c == "restartOnLose"); i++) p.run("wait 1");
      return p.run("wait 2");
    }

    /// <summary>
    /// Reads the "  click: " lines, cuts their 9-character prefix and splits the rest into button
    /// names at ", ".
    /// </summary>
    static string[] clicks(string view) =>
      view.Split('\n').Where(l => l.StartsWith("  click: ")).SelectMany(l => l.Substring(9).Split(", ")).ToArray();

    /// <summary>
    /// Counts the words that begin with "lock", such as locked, anywhere in the view.
    /// </summary>
    static int locked(string view) => Regex.Matches(view, @"\block\w*\b").Count;

    /// The car's x, y, angle and speed, as the view tells them.
    static float[] car(string view) {
      var m = Regex.Match(view, @"car: x=(\S+) y=(\S+) angle=(\S+) speed=(\S+)");
      Assert.True(m.Success, view);
      // InvariantCulture reads the dot as the decimal point whatever the machine's culture; a
      // missing car line fails above, with the whole view as the message.
      return Enumerable.Range(1, 4).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
    }

    // The jobs.

    [Theory]
    [InlineData("FKRs", "click: box")]
    [InlineData("Pony", "| 20")]
    [InlineData("Advanced", "★ | ★ | ☆ | ★")]
    public void aWonLevelIsSavedAndOpensTheNextOneAfterARestart(string flavor, string result) {
      using var p = new Play();
      p.start(flavor);
      var play = toLevel(p, flavor, 1);
      Assert.Contains("screen: play", play);
      // The car at 5, 2 and the bridge with its planks show that Level 1 has loaded.
      Assert.Contains("car: x=5.0 y=2.0", play);
      Assert.Contains("bridge, plank, plank(Clone), plank(Clone)", play);
      p.run("hold goButton 1");
      var won = finish(p);
      Assert.Contains("screen: levelFinished", won);
      // The result differs by flavor: FKRs offers the reward box, Pony shows 20 and Advanced its
      // row of star marks.
      Assert.Contains(result, won);
      // Either a time in seconds on a texts line or a time as m:ss.s.
      Assert.Matches(@"texts: .*\d+s|\d:\d\d\.\d", won);
      Assert.DoesNotContain("restartOnLose", clicks(won));

      p.start(flavor);
      // After the restart Level 2 is open: one lock word remains, where the loss test below finds
      // two.
      Assert.Equal(1, locked(toLevels(p, flavor)));
      Assert.Contains("screen: play", playLevel(p, flavor, 2));
    }

    [Theory]
    [InlineData("FKRs")]
    [InlineData("Pony")]
    [InlineData("Advanced")]
    public void theKillZoneLosesAndTheNextLevelStaysLocked(string flavor) {
      using var p = new Play();
      p.start(flavor);
      toLevel(p, flavor, 1);
      var lost = p.run("trigger kill zone");
      Assert.Contains("screen: levelFinished", lost);
      // Of the buttons with On in the name or named next, only restartOnLose and homeOnLose, in
      // that order: a loss offers no next.
      Assert.Equal(new[] { "restartOnLose", "homeOnLose" }, clicks(lost).Where(c => c.Contains("On") || c == "next"));
      if (flavor == "Advanced") Assert.Contains("Level 1 Failed", lost);
      p.start(flavor);
      Assert.Equal(2, locked(toLevels(p, flavor)));
    }

    [Theory]
    [InlineData("FKRs", "carSelect")]
    [InlineData("Advanced", "levelSelect")]
    public void nextAndRestartLoadALevelAgainAndHomeLeavesIt(string flavor, string home) {
      using var p = new Play();
      p.start(flavor);
      toLevel(p, flavor, 1);
      finish(p);
      p.run("click next");
      if (flavor == "Advanced") {
        Assert.Contains("Level 2", p.screen);
        p.run("click playButton");
      }
      Assert.Contains("screen: play", p.screen);
      Assert.Equal("Forest 2", SceneManager.GetActiveScene().name);
      p.run("trigger kill zone");
      Assert.Contains("screen: play", p.run("click restartOnLose"));
      // Restart loads the same scene, Forest 2, again with a single car, none left over from the
      // first try.
      Assert.Equal("Forest 2", SceneManager.GetActiveScene().name);
      Assert.Single(Object.FindObjectsOfType<BaseCar>());
      p.run("trigger kill zone");
      Assert.Contains("screen: " + home, p.run("click homeOnLose"));
      // Home unloads the level.
      Assert.Null(Object.FindObjectOfType<Level>());
    }

    [Fact]
    public void goAndBackDriveTheCarAndTiltWaitsForItsSetting() {
      using var p = new Play();
      p.start();
      Assert.Contains("sounds: engine", toLevel(p, "FKRs", 1));
      var going = car(p.run("hold goButton 1"));
      // Holding go for 1 s takes the car past x 10 at a speed above 3.
      Assert.True(going[0] > 10 && going[3] > 3, p.screen);
      // The hills go on ahead of the main camera, and the platform moves.
      Assert.Contains(Object.FindObjectsOfType<Ferr2D_Path>(), path => path.pathVerts[0].x > 10);
      Assert.True(GameObject.Find("Level/platform").transform.position.x > 1);
      Assert.Contains("sounds: hit", p.run("collide ground"));
      var braked = car(p.run("hold backButton 0.5"));
      Assert.True(braked[3] < going[3], p.screen);
      // Touch is the control by default, so a tilt leaves the car's angle at 0.
      Assert.Equal(0, car(p.run("tilt 1"))[2]);
      p.run("tilt 0", "click backButton(Clone)", "click backButton(Clone)", "click backButton(Clone)", "click backButton(Clone)");
      try {
        p.run("click settingsButton(Clone)", "click tilt", "click close");
        toLevel(p, "FKRs", 1);
        // With tilt chosen in the settings, the same tilt turns the car.
        Assert.NotEqual(0, car(p.run("tilt 1"))[2]);
      } finally {
        // The setting lives on in this process: put it back for the other tests.
        var setting = typeof(Level).Assembly.GetType("Assets.Code.Settings").GetField("accelerometerControls").GetValue(null);
        setting.GetType().GetProperty("value").SetValue(setting, false);
      }
    }

    [Fact]
    public void aCoinIsCountedWithItsSoundAndAStarIsCollectedOnce() {
      using var p = new Play();
      p.start("Pony");
      toLevel(p, "Pony", 1);
      var got = p.run("trigger coin");
      Assert.Contains("sounds: coin", got);
      // The level line no longer lists the coin, and a second trigger finds no coin to touch.
      Assert.DoesNotContain("coin,", got.Split('\n').First(l => l.StartsWith("level:")));
      Assert.StartsWith("no car or no object", p.run("trigger coin"));
      p.run("trigger star", "trigger star");
      // Two star triggers count one star.
      Assert.Equal(1, PlayScreen.instance.get.achievementStars.value);
      // 25 here, against the 20 a Pony win with neither coin nor star shows in the first theory.
      Assert.Contains("| 25", finish(p));
    }

    [Fact]
    public void theTriggerComponentsActOnTheCarAndTheLevel() {
      using var p = new Play();
      p.start();
      toLevel(p, "FKRs", 1);
      // The tunnel shakes the camera as the car enters it and closes its door as the car leaves.
      Assert.Matches("camera: shaking(.|\n)*tunnel door", p.run("trigger tunnel"));
      // bump, velocity and boost set the speed to 10, or to 15 once boost is on; the boost is off
      // at first, so it leaves 10.
      Assert.Equal(10, car(p.run("collide bump"))[3]);
      Assert.Contains("sounds: coin", p.run("trigger hill coin(Clone)"));
      Assert.Equal(10, car(p.run("trigger velocity"))[3]);
      p.run("trigger boost off");
      Assert.Equal(10, car(p.run("trigger boost"))[3]);
      p.run("trigger boost on");
      Assert.Equal(15, car(p.run("trigger boost"))[3]);
      // A boost acts once.
      Assert.Equal(15, car(p.run("trigger boost"))[3]);
      // force raises the speed from 15 to 25.
      Assert.Equal(25, car(p.run("trigger force"))[3]);
      // Opening the gate takes it out of the level's object list.
      Assert.DoesNotContain(", gate,", p.run("trigger open gate"));
      p.run("trigger camera shake");
      // The camera shake trigger starts a custom shake on the play screen.
      Assert.True(PlayScreen.instance.get.customShakeSeconds > 0);
    }

    [Theory]
    [InlineData("crash")]
    [InlineData("pit")]
    public void aCrashOrAFallBelowTheBottomLineLoses(string what) {
      using var p = new Play();
      p.start();
      toLevel(p, "FKRs", 1);
      // Both lose within 2 s and offer restartOnLose.
      p.run("trigger " + what, "wait 2");
      Assert.Contains("screen: levelFinished", p.screen);
      Assert.Contains("restartOnLose", clicks(p.screen));
    }

    // The rules they rest on.

    [Fact]
    public void aLockedLevelCantBePlayed() {
      using var p = new Play();
      p.start("Advanced");
      toLevel(p, "Advanced", 2);
      Assert.Contains("screen: levelSelect", p.screen);
      Assert.DoesNotContain("playButton", clicks(p.screen));
      // Level 2 is still locked, so its click leaves the level select showing no playButton,
      // toLevel's playButton click does nothing and no Level is loaded.
      Assert.Null(Object.FindObjectOfType<Level>());
    }

    [Fact]
    public void afterTheFinishTheKillZoneIsIgnoredUntilTheWinIsReported() {
      using var p = new Play();
      p.start();
      toLevel(p, "FKRs", 1);
      var crossed = p.run("trigger Finish");
      Assert.Contains("screen: play", crossed);
      Assert.DoesNotContain("goButton", crossed);
      p.run("trigger kill zone");
      // Crossing the finish keeps the play screen but takes goButton away, and the kill zone
      // afterwards still ends in a win with next.
      Assert.Contains("next", clicks(settle(p)));
    }

    [Fact]
    public void advancedTimeCountsFromTheFirstGoAndOnlyAFasterWinIsANewRecord() {
      using var p = new Play();
      p.start("Advanced");
      toLevel(p, "Advanced", 1);
      p.run("wait 2", "hold goButton 3", "trigger star");
      var first = finish(p);
      // The first win sets BEST to its own 0:05.0 without a new record, and with the star
      // collected all four marks are filled, unlike the ☆ in the first theory.
      Assert.Contains("0:05.0 | BEST 0:05.0", first);
      Assert.Contains("★ | ★ | ★ | ★", first);
      Assert.DoesNotContain("New record!", first);
      p.run("click restartOnWin", "hold goButton 1");
      var faster = finish(p);
      Assert.Contains("0:02.0 | BEST 0:02.0 | New record!", faster);
      Assert.Contains("done before", faster);
      p.run("click restartOnWin", "hold goButton 2", "collide ground");
      // Touching the ground ends the perfect run; this slower win keeps BEST at 0:02.0.
      Assert.False(((Assets.Code.Advanced.AdvancedCar) PlayScreen.carInstance.get).perfectRun.value);
      var slower = finish(p);
      Assert.Contains("BEST 0:02.0 | Level 1", slower);
      p.run("click restartOnWin", "hold goButton 1");
      var lost = p.run("trigger kill zone");
      // A loss shows the best time but never a new record.
      Assert.Contains("BEST 0:02.0", lost);
      Assert.DoesNotContain("New record!", lost);
      // Level 1's panel then shows both objectives, one star and Perfect Run, ticked from the
      // earlier wins.
      Assert.Contains("Collect 1 star | ✓ | Perfect Run | ✓", p.run("click homeOnLose", "click Level 1"));
    }
  }
}
