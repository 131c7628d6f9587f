using Xunit;

namespace Game.Tests {
  public class StartTests {
    [Theory]
    [InlineData("FKRs")]
    [InlineData("Pony")]
    [InlineData("Advanced")]
    public void eachFlavorLoadsToTheStartScreen(string flavor) {
      using var server = ConfigServer.silent();
      using var p = new Play();
      var shown = p.start(flavor);
      // The wait ends at the game's own limit, 5 s with no cached config.
      Assert.InRange(UnityEngine.Time.realtimeSinceStartup, 5, 7);
      Assert.Contains("loading: Waiting For Configs", shown);
      Assert.Contains("loading: Ready", shown);
      Assert.Contains("screen: start", shown);
    }
  }
}
