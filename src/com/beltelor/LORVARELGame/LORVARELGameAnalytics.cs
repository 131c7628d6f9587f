using System;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace com.beltelor.LORVARELGame {
  /// <summary>The analytics services of the game, and the id it reports under.</summary>
  public static class LORVARELGameAnalytics {
    const string CLIENT_ID_KEY = "LORVARELGameAnalytics|clientId";

    /// <summary>Made up on the first run and kept in prefs, so each install reports as one client.</summary>
    public static readonly PrefVal<string> clientId = new PrefVal<string>(
      PlayerPrefs.HasKey(CLIENT_ID_KEY) ? PlayerPrefs.GetString(CLIENT_ID_KEY) : newClientId(),
      id => PlayerPrefs.SetString(CLIENT_ID_KEY, id)
    );

    static string newClientId() {
      var id = Guid.NewGuid().ToString();
      PlayerPrefs.SetString(CLIENT_ID_KEY, id);
      return id;
    }

    public static readonly GAClient googleAnalytics =
      new GAClient(LORVARELAnalyticsSettings.instance.gaTrackingId, clientId.value);

    public static readonly FirebaseAnalytics firebaseAnalytics = new FirebaseAnalytics();
  }
}
