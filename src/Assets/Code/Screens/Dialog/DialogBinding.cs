/*
 * Dialog view. Each setup method fills the text, shows or hides the input, placeholder and close
 * button, and returns one stream that merges the actions of the left button, the right button and
 * the close button. Modal dialogs take their buttons as a These, so the left side, the right side
 * or both may be present.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using ButtonAction = Assets.Code.Screens.Dialog.ModalDialog.ButtonAction;
using ButtonCommonData = Assets.Code.Screens.Dialog.ModalDialog.ButtonCommonData;

namespace Assets.Code.Screens.Dialog {
  /// <summary>
  /// The dialog's view: its text, a left and a right button, an input field and a close button.
  /// Floating windows show the text only.
  /// </summary>
  public class DialogBinding : MonoBehaviour {
    public Text text;
    public DialogButtonBinding leftButton, rightButton;
    public UIClickForwarder closeButton;
    public InputField inputField;
    public Text placeholder;

    /// <summary>
    /// Passes None for both buttons and hides the input and close button; the stream that setup
    /// returns is discarded.
    /// </summary>
    public void setupForFloatingWindow(string text) =>
      setup(text, false, false, null, F.none<ButtonCommonData>(), null, F.none<ButtonCommonData>(), null);

    /// <summary>
    /// The left button takes the This side and the right button takes the That side. The actions
    /// are passed as functions, so .get is not evaluated here, and a side that is None gives its
    /// button None as data.
    /// </summary>
    public IObservable<ButtonAction> setupForModalDialog(
      string text, These<ModalDialog.ButtonData, ModalDialog.ButtonData> buttons, bool showClose,
      ButtonAction closeAction
    ) => setup(
      text, false, showClose, closeAction,
      buttons.thisValue.map(b => b.common), () => buttons.thisValue.get.action,
      buttons.thatValue.map(b => b.common), () => buttons.thatValue.get.action
    );

    /// <summary>Each button's action is made from the text typed when it is pressed.</summary>
    public IObservable<ButtonAction> setupForModalInputDialog(
      string text, string placeholderText,
      These<ModalInputDialog.ButtonData, ModalInputDialog.ButtonData> buttons, bool showClose,
      ButtonAction closeAction
    ) {
      placeholder.text = placeholderText;
      // Clears text left over from an earlier use of the same dialog.
      inputField.text = "";
      return setup(
        text, true, showClose, closeAction,
        buttons.thisValue.map(b => b.common), () => buttons.thisValue.get.action(inputField.text),
        buttons.thatValue.map(b => b.common), () => buttons.thatValue.get.action(inputField.text)
      );
    }

    IObservable<ButtonAction> setup(
      string text, bool showInput, bool showClose, ButtonAction closeAction,
      Option<ButtonCommonData> left, Fn<ButtonAction> leftAction,
      Option<ButtonCommonData> right, Fn<ButtonAction> rightAction
    ) {
      this.text.text = text;
      inputField.gameObject.SetActive(showInput);
      // The placeholder shares the input field's visibility.
      placeholder.gameObject.SetActive(showInput);
      closeButton.gameObject.SetActive(showClose);
      // One merged stream: the left and right actions as given, plus every close click mapped to
      // closeAction.
      return leftButton.show(left, leftAction)
        .join(rightButton.show(right, rightAction))
        .join(closeButton.onClick.map(_ => closeAction));
    }
  }
}
