using UnityEngine.UI;

namespace Assets.Code.Utils {
  /// <summary>
  /// A graphic that draws nothing: it only makes its object catch clicks, so that what lies under
  /// it gets none while it is active.
  /// </summary>
  public class UIEventsHack : Graphic {}
}
