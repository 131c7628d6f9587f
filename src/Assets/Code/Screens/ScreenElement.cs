using Assets.Code.Models;

namespace Assets.Code.Screens {
  /// <summary>A part of a forwarded screen that gets the screen's world when the screen is built.</summary>
  public interface IScreenElement {
    void init(WorldModel world);
  }

  /// <summary>A part of a forwarded screen that is refreshed each time its screen is shown.</summary>
  public interface IScreenElementTick {
    void tick();
  }

  /// <summary>A part of any screen that shows the Advanced flavor's fuel.</summary>
  public interface IAdvancedScreenElement {
    void initAdvanced(AdvancedGameModel model);
  }
}
