/*
 * Builds dialogs over one shared pool of copies of the given prefab. The pool creates copies with
 * Object.Instantiate; one callback parents them under defaultParent without keeping their world
 * position, and the other deactivates them. Every helper below passes this pool to
 * ModalDialog.run.
 */
using Assets.Code.Screens.Dialog;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Concurrent;

namespace Assets.Code.Screens.Factories {
  public class DialogFactory {
    public readonly GameObjectPool<DialogBinding> pool;

    public DialogFactory(RectTransform defaultParent, DialogBinding dialogPrefab) {
      pool = new GameObjectPool<DialogBinding>(
        "Dialog pool", () => Object.Instantiate(dialogPrefab),
        binding => { binding.gameObject.transform.SetParent(defaultParent, false); },
        binding => binding.gameObject.SetActive(false), true
      );
    }

    public ModalDialog createQuestion(
      string text, ModalDialog.ButtonData yesData, ModalDialog.ButtonData noData
    ) => ModalDialog.run(text, F.these(noData, yesData), pool, ModalDialog.BA_NoOp.instance, false);

    /// <summary>
    /// Wraps the overload above in a Future: the yes button completes it with true and the no
    /// button completes it with false.
    /// </summary>
    public Future<bool> createQuestion(
      string text, string yesText = "Yes", string noText = "No"
    ) => Future<bool>.async(p => createQuestion(text,
      new ModalDialog.ButtonData(yesText, Dialog.ModalDialog.ButtonColor.GREEN,
        new ModalDialog.BA_Code(() => p.tryComplete(true))),
      new ModalDialog.ButtonData(noText, Dialog.ModalDialog.ButtonColor.ORANGE,
        new ModalDialog.BA_Code(() => p.tryComplete(false)))
    ));

    public ModalDialog createShortInfo(
      string text, string buttonText = "Close", ModalDialog.ButtonColor color = ModalDialog.ButtonColor.ORANGE,
      float height = 200.0f, ModalDialog.ButtonAction action = null
    ) {
      action = action ?? ModalDialog.BA_NoOp.instance;

      // Keeps the default width and replaces the height, so with the default height of 200 the
      // dialog is 600 by 200.
      return ModalDialog.run(
        text, new ModalDialog.ButtonData(buttonText, color, action).thiz().t<ModalDialog.ButtonData>(),
        pool, ModalDialog.BA_NoOp.instance, false,
        size: FloatingWindow.DEFAULT_SIZE.withY(height)
      );
    }
  }
}
