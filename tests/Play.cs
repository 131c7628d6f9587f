using System;
using System.IO;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
  /// Starts a flavor through the host, on a prefs file of its own, as a player would.
  public class Play : IDisposable {
    public readonly string prefs = Path.GetTempFileName();
    public GameHost game;
    public string screen;

    public Play() { File.Delete(prefs); }

    public string start(string flavor = "FKRs", bool editor = false) {
      game = new GameHost(flavor, editor);
      EngineHost.reset();
      EngineHost.prefsPath = prefs;
      return screen = game.start();
    }

    /// Runs typed commands, one a line; returns what the last one shows.
    public string run(params string[] commands) {
      foreach (var c in commands) screen = game.run(c);
      return screen;
    }

    /// What the game printed while it ran.
    public static string printed(Action run) {
      var old = Console.Out;
      var o = new StringWriter();
      Console.SetOut(o);
      try { run(); } finally { Console.SetOut(old); }
      return o.ToString();
    }

    /// The right answer to the parental gate's question "a x 5 = ?" in the view.
    public static int gateAnswer(string view) => int.Parse(Regex.Match(view, @"(\d+) x 5 = \?").Groups[1].Value) * 5;

    public void Dispose() => File.Delete(prefs);
  }
}
