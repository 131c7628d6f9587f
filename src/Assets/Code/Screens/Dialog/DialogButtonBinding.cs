using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using ButtonAction = Assets.Code.Screens.Dialog.ModalDialog.ButtonAction;
using ButtonCommonData = Assets.Code.Screens.Dialog.ModalDialog.ButtonCommonData;

namespace Assets.Code.Screens.Dialog {
  /// <summary>A button of a dialog: its text, and its color, green or orange.</summary>
  public class DialogButtonBinding : MonoBehaviour {
    static readonly Color green = new Color(0.3f, 0.75f, 0.2f, 1f), orange = new Color(1f, 0.55f, 0.1f, 1f);

    public Text label;
    public Image image;

    /// <summary>Hidden without data. Each press gives what <paramref name="action"/> returns then.</summary>
    public IObservable<ButtonAction> show(Option<ButtonCommonData> data, Fn<ButtonAction> action) {
      gameObject.SetActive(data.isSome);
      foreach (var d in data) {
        label.text = d.text;
        image.color = d.color == ModalDialog.ButtonColor.GREEN ? green : orange;
      }
      return gameObject.uiClick().map(_ => action());
    }
  }
}
