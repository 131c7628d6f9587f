/*
 * Drives the no-ads unlock screen entirely through behavior inherited from ItemUnlockScreen.
 */
using Assets.Code.Screens.Unlock;

namespace Assets.Code.Screens {
  public class NoAdsScreen : ItemUnlockScreen { }
}
