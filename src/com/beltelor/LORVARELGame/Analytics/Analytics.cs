/*
 * Defines analytics events, and each one can be sent to two back ends. toGA builds a GAEvent from
 * eventName, a status or context string, and the event's subject, with the remaining arguments
 * null and an empty referrer. firebaseParams starts from FirebaseEvent.createEmptyParams and
 * chains addAnd calls, one named key per field. Boolean fields go to Firebase as their ToString
 * text, "True" or "False", rather than as numbers. Event names and Firebase keys are fixed
 * snake_case strings.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.LORVARELLib.Android.Bindings.com.google.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELGame.Analytics {
  #region AE_UIButtonClick
  public class AE_UIButtonClick : IConvertableToGAEvent {
    public readonly string buttonName;
    public readonly Option<string> context;
    public string eventName => "ui_button_click";

    public AE_UIButtonClick(string buttonName, string context = null) {
      this.buttonName = buttonName;
      // The optional string is wrapped in an Option, so the rest of the class works with an Option
      // and not a raw null.
      this.context = F.opt(context);
    }

    /// <summary>
    /// If the context Option holds no value, getOrNull passes null in the second GAEvent slot.
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName,
      context.getOrNull(),
      buttonName,
      null, null, null, default(Option<GAReferrer>)
    );

    /// <summary>
    /// The context entry is built through map and addOptAnd, so what goes in depends on whether the
    /// Option holds a value. button_name is always added.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd(
        "button_name", buttonName.firebaseParam()
      ).addOptAnd("context", context.map(_ => _.firebaseParam()));
  }
  #endregion

  #region AE_WorldSelected
  public class AE_WorldSelected : IConvertableToGAEvent {
    public readonly string world;
    public readonly bool locked;
    public string eventName => "world_selected";

    public AE_WorldSelected(string world, bool locked) {
      this.world = world;
      this.locked = locked;
    }

    /// <summary>
    /// The lock state becomes the second GAEvent argument ("selected_locked" or
    /// "selected_unlocked"), and the world name becomes the third.
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName,
      locked ? "selected_locked" : "selected_unlocked",
      world,
      null, null, null, default(Option<GAReferrer>)
    );

    /// <summary>
    /// locked is sent as the string "True" or "False", not as a numeric value.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd(
        "world", world.firebaseParam()
      ).addAnd(
        "locked", locked.ToString().firebaseParam()
      );
  }
  #endregion

  #region AE_CarSelected
  public class AE_CarSelected : IConvertableToGAEvent {
    public readonly string car;
    public readonly bool locked;
    public string eventName => "car_selected";

    public AE_CarSelected(string car, bool locked) {
      this.car = car;
      this.locked = locked;
    }

    /// <summary>
    /// This matches AE_WorldSelected exactly, except that the car name is the subject.
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName,
      locked ? "selected_locked" : "selected_unlocked",
      car,
      null, null, null, default(Option<GAReferrer>)
    );

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd(
        "car", car.firebaseParam()
      ).addAnd(
        "locked", locked.ToString().firebaseParam()
      );
  }
  #endregion

  #region AE_NotEnoughCoins
  public class AE_NotEnoughCoins : IConvertableToGAEvent {
    public readonly string context;
    public readonly string contextItem;
    public string eventName => "not_enough_coins";

    public AE_NotEnoughCoins(string context, string contextItem) {
      this.context = context;
      this.contextItem = contextItem;
    }

    /// <summary>
    /// Both strings go into GAEvent unchanged. Unlike AE_UIButtonClick, context here is a required
    /// plain string.
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName,
      context,
      contextItem,
      null, null, null, default(Option<GAReferrer>)
    );

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd(
        "context", context.firebaseParam()
      ).addAnd(
        "context_item", contextItem.firebaseParam()
      );
  }
  #endregion

  #region AE_WorldUnlockConfirmation
  public class AE_WorldUnlockConfirmation : IConvertableToGAEvent {
    public readonly string worldName;
    public readonly Method method;
    public readonly bool successful;
    public readonly int price;
    public string eventName => "world_unlock_confirmation";

    public AE_WorldUnlockConfirmation(string worldName, Method method, bool successful, int price) {
      this.worldName = worldName;
      this.method = method;
      this.successful = successful;
      this.price = price;
    }

    /// <summary>
    /// Coins is the only member, so method currently always reads "Coins".
    /// </summary>
    public enum Method : byte { Coins }

    /// <summary>
    /// Concatenating the enum uses its name, so this yields "Coins success" or "Coins failure".
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName,
      method + " " + (successful ? "success" : "failure"),
      worldName,
      null, null, null, default(Option<GAReferrer>)
    );

    /// <summary>
    /// price goes through FirebaseEvent.param as a number, while method and successful are sent as
    /// text.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd(
        "world_name", worldName.firebaseParam()
      ).addAnd(
        "method", method.ToString().firebaseParam()
      ).addAnd(
        "successful", successful.ToString().firebaseParam()
      ).addAnd(
        "price", FirebaseEvent.param(price)
      );
  }
  #endregion

  #region AE_IAPPurchase
  public class AE_IAPPurchase : IConvertableToGAEvent {
    public readonly string analyticsId;
    public readonly bool success;
    public string eventName => "iap_purchase";

    public AE_IAPPurchase(string analyticsId, /** Success/failure */ bool success) {
      this.analyticsId = analyticsId;
      this.success = success;
    }

    /// <summary>
    /// The second GAEvent argument is "success" or "failure", and the purchase's analyticsId is the
    /// subject.
    /// </summary>
    public GAEvent toGA() => new GAEvent(
      eventName,
      success ? "success" : "failure",
      analyticsId,
      null, null, null, default(Option<GAReferrer>)
    );

    /// <summary>
    /// The Firebase key is the short "id", not "analytics_id". success is stringified like the
    /// other booleans.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd(
        "id", analyticsId.firebaseParam()
      ).addAnd(
        "success", success.ToString().firebaseParam()
      );
  }
  #endregion
}
