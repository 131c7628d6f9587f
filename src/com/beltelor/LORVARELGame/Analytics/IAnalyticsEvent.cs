using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Analytics {
  public interface IAnalyticsEvent {
    string eventName { get; }
  }

  /// <summary>An event sent to Firebase under its name, with these parameters.</summary>
  public interface IFirebaseEvent : IAnalyticsEvent {
    IDictionary<string, OneOf<string, long, double>> firebaseParams();
  }

  /// <summary>An event that Google Analytics also gets, as one event hit.</summary>
  public interface IConvertableToGAEvent : IFirebaseEvent {
    GAEvent toGA();
  }

  /// <summary>An event that Google Analytics also gets, as several event hits.</summary>
  public interface IConvertableToGAEvents : IFirebaseEvent {
    IEnumerable<GAEvent> toGA();
  }

  /// <summary>An event that Google Analytics also gets, as timing hits.</summary>
  public interface IConvertableToGATimings : IFirebaseEvent {
    IEnumerable<GATiming> toGA();
  }

  /// <summary>An event that Google Analytics also gets, as an app view hit.</summary>
  public interface IConvertableToGAAppView : IFirebaseEvent {
    GAAppView toGA();
  }

  public interface LORVARELAnalytics {
    /// <summary>
    /// Hits are sent in batches; an immediate event is sent now, with every hit queued before it.
    /// </summary>
    void report(IAnalyticsEvent data, bool immediate = false);
  }
}
