using System.Collections.Generic;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Dialog {
  /// <summary>
  /// A dialog with a text and one or two buttons. It closes on the first button press, then runs
  /// that button's action. While any is open, the back key belongs to the newest one.
  /// </summary>
  public class ModalDialog : FloatingWindow {
    /// <summary>Open dialogs, the newest last.</summary>
    static readonly List<ModalDialog> open = new List<ModalDialog>();

    readonly ButtonAction closeAction;
    bool cancellable = true;
    ISubscription subscription;

    protected ModalDialog(GameObjectPool<DialogBinding> pool, Vector2 size, ButtonAction closeAction) : base(pool, size) {
      this.closeAction = closeAction;
    }

    /// <summary>
    /// A cancellable dialog shows its close button, and back closes it too; either runs
    /// closeAction.
    /// </summary>
    public static ModalDialog run(
      string text, These<ButtonData, ButtonData> buttons, GameObjectPool<DialogBinding> pool,
      ButtonAction closeAction, bool cancellable = true, Vector2 size = default(Vector2)
    ) {
      var d = new ModalDialog(pool, size, closeAction) { cancellable = cancellable };
      setup(d, d.binding.setupForModalDialog(text, buttons, cancellable, closeAction));
      return d;
    }

    /// <param name="actions">the action of each press on the dialog's buttons</param>
    protected static void setup(ModalDialog d, IObservable<ButtonAction> actions) {
      open.Add(d);
      d.subscription = actions.subscribe(d.close);
    }

    void close(ButtonAction action) {
      subscription.unsubscribe();
      open.Remove(this);
      Dispose();
      action.run();
    }

    /// <summary>
    /// True while a dialog is open: back never reaches the screens then. It closes the newest
    /// dialog only if that one is cancellable.
    /// </summary>
    public static bool handleBack() {
      // Dialogs whose objects went with their scene are no longer open.
      open.RemoveAll(d => !d.binding);
      if (open.Count == 0) return false;
      var newest = open[open.Count - 1];
      if (newest.cancellable) newest.close(newest.closeAction);
      return true;
    }

    public enum ButtonColor { GREEN, ORANGE }

    public struct ButtonCommonData {
      public readonly string text;
      public readonly ButtonColor color;

      public ButtonCommonData(string text, ButtonColor color) {
        this.text = text;
        this.color = color;
      }
    }

    public struct ButtonData {
      public readonly ButtonCommonData common;
      public readonly ButtonAction action;

      /// <summary>A null action only closes the dialog.</summary>
      public ButtonData(ButtonCommonData common, ButtonAction action) {
        this.common = common;
        this.action = action ?? BA_NoOp.instance;
      }

      public ButtonData(string text, ButtonColor color, ButtonAction action) :
        this(new ButtonCommonData(text, color), action) {}
    }

    /// <summary>What a button does after its dialog has closed.</summary>
    public abstract class ButtonAction {
      public abstract void run();
    }

    public class BA_Code : ButtonAction {
      readonly System.Action code;

      public BA_Code(System.Action code) { this.code = code; }

      public override void run() => code();
    }

    public class BA_NoOp : ButtonAction {
      public static readonly BA_NoOp instance = new BA_NoOp();

      BA_NoOp() {}

      public override void run() {}
    }
  }
}
