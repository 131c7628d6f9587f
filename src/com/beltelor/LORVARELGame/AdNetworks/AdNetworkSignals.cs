using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELGame.AdNetworks {
  /// <summary>
  /// What a network asks of the game while its ads are up: no UI input, no game sound.
  /// </summary>
  public class AdNetworkSignals {
    public static readonly AdNetworkSignals empty = new AdNetworkSignals(RxRef.a(false), RxRef.a(false));

    public readonly IRxVal<bool> disableUiInput, disableGameSound;

    public AdNetworkSignals(IRxVal<bool> disableUiInput, IRxVal<bool> disableGameSound) {
      this.disableUiInput = disableUiInput;
      this.disableGameSound = disableGameSound;
    }

    public override string ToString() =>
      $"{nameof(AdNetworkSignals)}[{nameof(disableUiInput)}={disableUiInput.value}, {nameof(disableGameSound)}={disableGameSound.value}]";
  }

  public static class AdNetworkSignalsExts {
    /// <summary>One signal set that asks for something while any of the given sets does.</summary>
    public static AdNetworkSignals fold(this ImmutableArray<AdNetworkSignals> signals) =>
      new AdNetworkSignals(
        signals.Select(s => s.disableUiInput).ToImmutableArray().anyOf(true),
        signals.Select(s => s.disableGameSound).ToImmutableArray().anyOf(true)
      );
  }
}
