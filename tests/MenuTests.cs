/*
 * Starts the game through Play, or as a separate dotnet process reading commands from standard
 * input, and checks the menus by their screen text: where the config comes from and its cache, the
 * way between screens and back, Pony's customize screen, settings that last across restarts and a
 * rejected redeem code. Config tests change the flavor's document on a ConfigServer, and
 * pointAtFreePort leaves the game with no server to reach.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Xunit;

namespace Game.Tests {
  public class MenuTests {
    /// The framework config (lorvarel.json) links a rating page and names an offerwall; the default one neither.
    const string rateButton = "rateUsButton", offerwallButton = "_button";

    /// The flavor's game config with no offerwall on the start screen, where the default config puts one.
    static void noOfferwallOnStart(System.Text.Json.Nodes.JsonNode document) =>
      document["game"]["general"]["show-offerwall-screens"] = new System.Text.Json.Nodes.JsonArray();

    /// <summary>
    /// Name after "screen: " on whichever line starts with it, empty when no line does.
    /// </summary>
    static string screen(string view) => Regex.Match(view, "^screen: (.+)$", RegexOptions.Multiline).Groups[1].Value;

    [Theory]
    [InlineData("FKRs", "fkrs-3.json")]
    [InlineData("Pony", "pony-2.json")]
    [InlineData("Advanced", "advanced-2.json")]
    public void theConfigComesFromTheServerIsCachedAndElseIsTheDefault(string flavor, string document) {
      using var p = new Play();
      using (var server = new ConfigServer()) {
        noOfferwallOnStart(server[document]);
        var fetched = p.start(flavor);
        // First run: the fetched config shows the rating button and, with the offerwall taken off,
        // no offerwall.
        Assert.Contains(rateButton, fetched);
        Assert.DoesNotContain(offerwallButton, fetched);
      }
      // Second run, with the server gone: the same Play still shows the config fetched in the
      // first run.
      var cached = p.start(flavor);
      Assert.Contains(rateButton, cached);
      Assert.DoesNotContain(offerwallButton, cached);

      using var noGameConfig = new Play();
      using (var server = new ConfigServer()) {
        server.raw[document] = null;
        // The default game config's offerwall, with the fetched framework config's networks.
        Assert.Contains(offerwallButton, noGameConfig.start(flavor));
      }

      // With no server answering, a new Play gets the defaults: the start screen with neither
      // button.
      ConfigServer.pointAtFreePort();
      using var noServer = new Play();
      var defaults = noServer.start(flavor);
      Assert.Equal("start", screen(defaults));
      Assert.DoesNotContain(rateButton, defaults);
      Assert.DoesNotContain(offerwallButton, defaults);
    }

    [Fact]
    public void aConfigThatDoesNotParseLeavesTheLastGoodOneInUse() {
      using var p = new Play();
      using var server = new ConfigServer();
      noOfferwallOnStart(server["fkrs-3.json"]);
      p.start();
      // Both the game and the framework documents are replaced by text that isn't JSON, and the
      // restart still shows the first start's config.
      server.raw["fkrs-3.json"] = server.raw["lorvarel.json"] = "not json";
      var shown = p.start();
      Assert.Contains(rateButton, shown);
      Assert.DoesNotContain(offerwallButton, shown);
    }

    [Theory]
    [InlineData("FKRs")]
    [InlineData("Advanced")]
    public void theMenusGoToAWorldsCarAndLevelsAndBack(string flavor) {
      ConfigServer.pointAtFreePort();
      using var p = new Play();
      p.start(flavor);
      Assert.Equal("worldSelect", screen(p.run("click start")));
      Assert.Equal("carSelect", screen(p.run("click Forest")));
      var levels = p.run("click car.Forest Jeep");
      Assert.Equal("levelSelect", screen(levels));
      Assert.Contains("Level 3", levels);
      // backButton(Clone) and Escape both go back one screen, down to the start screen.
      Assert.Equal("carSelect", screen(p.run("click backButton(Clone)")));
      Assert.Equal("worldSelect", screen(p.run("key Escape")));
      Assert.Equal("start", screen(p.run("click backButton(Clone)")));
      // Nothing to go back to: the start screen stays.
      Assert.Equal("start", screen(p.run("key Escape")));
    }

    [Fact]
    public void backClosesAnOpenDialogBeforeItLeavesTheScreen() {
      ConfigServer.pointAtFreePort();
      using var p = new Play();
      p.start();
      p.run("click start", "click Desert");
      // A new game has too few coins for Desert, so buying with coins opens the not-enough dialog,
      // and the first Escape closes only that dialog.
      Assert.Contains("Not enough coins", p.run("click _buyWithCoins"));
      var closed = p.run("key Escape");
      Assert.DoesNotContain("Not enough coins", closed);
      Assert.Equal("worldUnlock", screen(closed));
      Assert.Equal("worldSelect", screen(p.run("key Escape")));
    }

    [Fact]
    public void ponysMenusGoThroughTheCustomizeScreen() {
      ConfigServer.pointAtFreePort();
      using var p = new Play();
      p.start("Pony");
      var customize = p.run("click start");
      Assert.Equal("customize(Clone)", screen(customize));
      // Classic starts chosen, Pegasus free and Unicorn locked; a click on Pegasus chooses it.
      Assert.Contains("[x] Classic | [ ] Pegasus | Unicorn locked", customize);
      Assert.Contains("[ ] Classic | [x] Pegasus", p.run("click Pegasus"));
      // A locked skin asks a grown-up first.
      Assert.Equal("parentalGate", screen(p.run("click Unicorn")));
      Assert.Equal("customize(Clone)", screen(p.run("key Escape")));
      // Pony goes from customize to the world select and the level select, and back the same way.
      Assert.Equal("worldSelect", screen(p.run("click play")));
      Assert.Equal("levelSelect", screen(p.run("click Forest")));
      Assert.Equal("worldSelect", screen(p.run("click backButton(Clone)")));
      Assert.Equal("customize(Clone)", screen(p.run("key Escape")));
      Assert.Equal("start", screen(p.run("click backButton(Clone)")));
      // The chosen skin is still chosen at the next start.
      p.start("Pony");
      Assert.Contains("[x] Pegasus", p.run("click start"));
    }

    /// The program started as a player starts it, on the given prefs file, with the commands typed in;
    /// what it shows at the start and after each command.
    static string[] program(string prefs, params string[] commands) {
      // Runs the built game assembly with dotnet and the FKRs flavor, its prefs file and config
      // URL passed through the environment.
      var start = new ProcessStartInfo("dotnet", $"\"{typeof(GameHost).Assembly.Location}\" FKRs") {
        RedirectStandardInput = true, RedirectStandardOutput = true
      };
      start.Environment["GAME_PREFS"] = prefs;
      // The URL from pointAtFreePort has no server behind it, so the process starts without a
      // fetched config.
      start.Environment["GAME_CONFIG_URL"] = ConfigServer.pointAtFreePort();
      using var process = Process.Start(start);
      // All commands are written at once, ending with quit, and input is closed; ReadToEnd then
      // returns once the process has closed its output.
      process.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
      process.StandardInput.Close();
      var output = process.StandardOutput.ReadToEnd();
      process.WaitForExit();
      // Splitting on each prompt line, "> " and the command, means that first[2] below is the view
      // after the second command, click music.
      return Regex.Split(output, "^> .*$", RegexOptions.Multiline);
    }

    [Fact]
    public void theSettingsChangeAndStayChangedAfterARestart() {
      using var p = new Play();
      var first = program(p.prefs, "click settingsButton(Clone)", "click music", "click tilt", "click tilt", "click close");
      // first[1] is the settings screen: music on and playing, touch control chosen.
      Assert.Equal("settings", screen(first[1]));
      Assert.Contains("Music: on | [ ] Tilt | [x] Touch", first[1]);
      Assert.Contains("sounds: music", first[1]);
      Assert.Contains("Music: off", first[2]);
      Assert.DoesNotContain("sounds: music", first[2]);
      // Each of tilt and touch sets its own control; a second click keeps it.
      Assert.Contains("[x] Tilt | [ ] Touch", first[4]);
      Assert.Equal("start", screen(first[5]));

      // A second process on the same prefs file: music is off from the start and Tilt is still
      // chosen.
      var second = program(p.prefs, "click settingsButton(Clone)", "key Escape");
      Assert.DoesNotContain("sounds: music", second[0]);
      Assert.Contains("Music: off | [x] Tilt | [ ] Touch", second[1]);
      Assert.Equal("start", screen(second[2]));
    }

    [Fact]
    public void soundEffectsStayOffWhileTheirPrefIsOff() {
      using var p = new Play();
      // The game has no control for the sound setting: it is the pref "sounds-enabled", read at start.
      File.WriteAllText(p.prefs, "{\"ints\": {\"sounds-enabled\": 0}}");
      var shown = program(p.prefs, "click start", "click Forest", "click car.Forest Jeep", "click Level 1", "trigger coin");
      // shown[5] is the view after the fifth command, trigger coin.
      Assert.Contains("sounds: music", shown[5]);
    }

    [Fact]
    public void aRedeemCodeThatBatchDoesNotKnowIsNotValid() {
      using var p = new Play();
      p.start();
      // The typed code ABC is rejected when redeemCode is clicked.
      Assert.Contains("This code is not valid.", p.run("click settingsButton(Clone)", "type ABC", "click redeemCode"));
    }
  }
}
