using System;
using System.IO;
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

    public void Dispose() => File.Delete(prefs);
  }
}
