/*
 * Describes an attempt to show an ad of a given format, along with the network that filled it, if
 * any. Equality is by value over format and filledWith, and the hash and the operators match it.
 * toGA and firebaseParams render the same data for each backend.
 */
using System;
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Analytics {
  /// <summary>
  /// Emitted when LORVARELAds tries to show an ad.
  /// </summary>
  public class AE_LORVARELAds_TryShowAd : IConvertableToGAEvent, IFirebaseEvent, IEquatable<AE_LORVARELAds_TryShowAd> {
    public string eventName => "tlpads_try_show_ad";

    public readonly AdFormat format;
    /// <summary>
    /// Network the ad was filled with, if any.
    /// </summary>
    public readonly Option<AdNetwork> filledWith;

    public bool Equals(AE_LORVARELAds_TryShowAd other) {
      if (ReferenceEquals(other, null)) return false;
      if (ReferenceEquals(this, other)) return true;
      return format == other.format && filledWith.Equals(other.filledWith);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(obj, null)) return false;
      if (ReferenceEquals(this, obj)) return true;
      if (obj.GetType() != GetType()) return false;
      return Equals((AE_LORVARELAds_TryShowAd) obj);
    }

    public override int GetHashCode() {
      unchecked {
        // unchecked lets the multiply wrap rather than throw in a checked build; for example,
        // format value 2 gives 794 before the XOR with filledWith's hash.
        return (((int) format) * 397) ^ filledWith.GetHashCode();
      }
    }

    public static bool operator ==(AE_LORVARELAds_TryShowAd left, AE_LORVARELAds_TryShowAd right) {
      // Resolves to the static object.Equals, which returns true for the same reference and false
      // if only one side is null before calling the Equals override.
      return Equals(left, right);
    }

    public static bool operator !=(AE_LORVARELAds_TryShowAd left, AE_LORVARELAds_TryShowAd right) {
      return !Equals(left, right);
    }

    public AE_LORVARELAds_TryShowAd(AdFormat format, Option<AdNetwork> filledWith) {
      this.format = format;
      this.filledWith = filledWith;
    }

    /// <summary>
    /// For GA the action is the lower-cased format name, and the label falls back to "no-fill" when
    /// filledWith holds no network.
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(
        eventName,
        action: format.ToString().ToLower(),
        label: filledWith.fold("no-fill", network => AdNetworkNames.name(network))
      );

    /// <summary>
    /// Firebase gets the format name without lower-casing, and filled_with is passed as an Option
    /// mapped from filledWith.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
      .addAnd("format", format.ToString().firebaseParam(FirebaseEvent.Trim.None))
      .addOptAnd(
        "filled_with",
        filledWith.map(
          a => AdNetworkNames.name(a).firebaseParam(FirebaseEvent.Trim.None)
        )
      );
  }
}
