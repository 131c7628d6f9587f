using System;
using System.Linq;
using UnityEngine;

namespace Host {
  /// The start: `dotnet run --project host -- [FKRs|Pony|Advanced] [--editor] [--ios]`, then one command a line.
  public static class Program {
    public static void Main(string[] args) {
      var flavor = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "FKRs";
      var game = new GameHost(flavor, editor: args.Contains("--editor"));
      if (args.Contains("--ios")) EngineHost.platform = RuntimePlatform.IPhonePlayer;
      Console.WriteLine(game.start());
      string line;
      while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
        if (line.Trim().Length == 0) continue;
        Console.WriteLine("> " + line.Trim());
        Console.WriteLine(game.run(line));
      }
    }
  }
}
