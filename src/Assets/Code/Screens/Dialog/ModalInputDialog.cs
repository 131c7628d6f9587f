/*
 * Creates a modal dialog with an input field through the static runInput, which takes a dialog
 * from the pool and sets up its binding with text, placeholder, buttons and an optional close
 * button.
 */
using com.beltelor.LORVARELLib.Functional;
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.UI;
namespace Assets.Code.Screens.Dialog
{
    public class ModalInputDialog : ModalDialog
    {
        /// <summary>
        /// Protected, so runInput is the way to get a set-up instance.
        /// </summary>
        protected ModalInputDialog(GameObjectPool<DialogBinding> pool, Vector2 size, ButtonAction closeAction) : base(pool, size, closeAction)
        {
        }

        public static ModalInputDialog runInput(string text, string placeholderText, These<ButtonData, ButtonData> buttons, GameObjectPool<DialogBinding> pool, ButtonAction closeAction, bool showClose = false, Vector2 size = new Vector2())
        {
            var d = new ModalInputDialog(pool, size, closeAction);
            setup(d, d.binding.setupForModalInputDialog(text, placeholderText, buttons, showClose, closeAction));
            return d;
        }

        /// <summary>
        /// Pairs a button's text and color with a function from a string to a ButtonAction.
        /// </summary>
        public struct ButtonData
        {
            public readonly ButtonCommonData common;
            public readonly Fn<string, ButtonAction> action;

            public ButtonData(ButtonCommonData common, Fn<string, ButtonAction> action = null)
            {
                this.common = common;
                // A missing action becomes a function that always returns the no-op action.
                this.action = action ?? (_ => BA_NoOp.instance);
            }
            public ButtonData(string text, ButtonColor color, Fn<string, ButtonAction> action = null) :
                this(new ButtonCommonData(text, color), action)
            {
            }
        }
    }
}
