using com.beltelor.LORVARELGame.Analytics;
using UnityEngine;

namespace Assets.Code.Init {
  public class LoaderAnalytics : LORVARELAnalytics {
    private readonly LORVARELAnalytics backing;
    public LoaderAnalytics(LORVARELAnalytics backing) { this.backing = backing; }

    static bool isApp => !Application.isEditor;

    /// <summary>
    /// Events are forwarded only outside the editor; in the editor they are dropped.
    /// </summary>
    public void report(IAnalyticsEvent data, bool skipWhitelist) {
      if (isApp) backing.report(data, skipWhitelist);
    }
  }
}
