// Stand-in for the maker's general library: debug-console commands over reactive values.
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Components.DConsoleComponents {
  public static class DConsoleRegistrarExts {
    /// <summary>The command flips the value and shows it.</summary>
    public static void registerToggle(this DConsoleRegistrar r, string name, IRxRef<bool> rx) =>
      r.register(name, () => rx.value = !rx.value);
  }
}
