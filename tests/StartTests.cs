using Xunit;

namespace Game.Tests {
  public class StartTests {
    [Theory]
    [InlineData("FKRs")]
    [InlineData("Pony")]
    [InlineData("Advanced")]
    public void eachFlavorLoadsToTheStartScreen(string flavor) {
      using var p = new Play();
      var shown = p.start(flavor);
      Assert.Contains("loading: Waiting For Configs", shown);
      Assert.Contains("loading: Ready", shown);
      Assert.Contains("screen: start", shown);
    }
  }
}
