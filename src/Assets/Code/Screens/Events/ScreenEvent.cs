/*
 * Declares the events that screen buttons push outward. Clicks that carry no data are singletons
 * reached through a static field, and their shared base prints only the concrete type name, such
 * as "[ScreenEventHomeClicked]". Refill clicks carry the chosen mode, and back clicks carry a
 * repeat count.
 */
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Screens.Events {
  /**
   * Emitted by the buttons to the outside world.
   **/
  public interface ScreenEvent {}
  public abstract class ScreenEventSimpleButtonClicked : ScreenEvent {
    /// <summary>
    /// GetType returns the runtime subclass, so this one override names every singleton event.
    /// </summary>
    public override string ToString() => $"[{GetType().Name}]";
  }
  public class ScreenEventRestartClicked : ScreenEventSimpleButtonClicked {
    public static ScreenEventRestartClicked instance = new ScreenEventRestartClicked();
    private ScreenEventRestartClicked() {}
  }
  public class ScreenEventBuyBoxClicked : ScreenEventSimpleButtonClicked {
    public static ScreenEventBuyBoxClicked instance = new ScreenEventBuyBoxClicked();
    private ScreenEventBuyBoxClicked() {}
  }
  public class ScreenEventNeedMoreCoins : ScreenEventSimpleButtonClicked {
    public static ScreenEventNeedMoreCoins instance = new ScreenEventNeedMoreCoins();
    private ScreenEventNeedMoreCoins() {}
  }

  /// <summary>
  /// Not a singleton: a new event is built on each click, with the mode set by the refill panel
  /// button that was pressed.
  /// </summary>
  public class ScreenEventRefillClicked : ScreenEvent {
    public enum Mode {
      Free,
      Buy,
      WatchAd,
    }

    public readonly Mode mode;

    public ScreenEventRefillClicked(Mode mode) {
      this.mode = mode;
    }

    public override string ToString() => $"{nameof(ScreenEventRefillClicked)}[{nameof(mode)}: {mode}]";
  }

  public class ScreenEventCarSelectClicked : ScreenEventSimpleButtonClicked {
    public static ScreenEventCarSelectClicked instance = new ScreenEventCarSelectClicked();
    private ScreenEventCarSelectClicked() { }
  }
  [PublicAPI]
  public class ScreenEventBackClicked : ScreenEventSimpleButtonClicked {
    /// <summary>
    /// Shared event for a single back step. The public constructor allows other counts, and the
    /// inherited ToString does not show times.
    /// </summary>
    public static ScreenEventBackClicked once = new ScreenEventBackClicked(1);

    public readonly int times;
    public ScreenEventBackClicked(int times) { this.times = times; }
  }
  public class ScreenEventNextLevelClicked : ScreenEventSimpleButtonClicked {
    public static ScreenEventNextLevelClicked instance = new ScreenEventNextLevelClicked();
    private ScreenEventNextLevelClicked() { }
  }
  public class ScreenEventHomeClicked : ScreenEventSimpleButtonClicked {
    public static ScreenEventHomeClicked instance = new ScreenEventHomeClicked();
    private ScreenEventHomeClicked() {}
  }
}
