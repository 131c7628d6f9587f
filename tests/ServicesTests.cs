using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class ServicesTests {
    static void log(string s) => System.IO.File.AppendAllText("/tmp/svc/out.txt", s + "\n");
    [Fact]
    public void scratch() {
      Environment.SetEnvironmentVariable("GAME_CONFIG_URL", "http://127.0.0.1:8093/");
      using var p = new Play();
      p.start("FKRs");
      var s = p.run("click start", "click Desert", "click _buyOneItem");
      log(s);
      var m = Regex.Match(s, @"texts: (.*) \| (\d) x 5 = \?");
      var nums = m.Groups[1].Value.Split(" | ");
      var answer = int.Parse(m.Groups[2].Value) * 5;
      var wrong = nums.First(n => n != answer.ToString());
      log(p.run("click " + wrong));
      log(p.run("click Close", "click _buyOneItem"));
      m = Regex.Match(p.screen, @"texts: (.*) \| (\d) x 5 = \?");
      answer = int.Parse(m.Groups[2].Value) * 5;
      log(p.run("click " + answer));
      log(p.run("wait 2"));
    }
  }
}
