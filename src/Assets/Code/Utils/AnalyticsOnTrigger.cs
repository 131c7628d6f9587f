using Assets.Code.Init;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// A level object that reports on_trigger with its action and label the first time the car body
  /// enters it.
  /// </summary>
  public class AnalyticsOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D {
    /// <summary>Set once the game's analytics exist, before any level loads.</summary>
    public static LORVARELAnalytics analytics;

    public string action, label;
    bool reported;

    public void OnTriggerEnter2D(Collider2D collision) {
      if (reported || collision.gameObject.layer != (int) SRLayers.Body) return;
      reported = true;
      analytics.report(new AE_OnTrigger(action, label));
    }
  }
}
