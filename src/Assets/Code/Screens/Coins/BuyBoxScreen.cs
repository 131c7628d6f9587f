/*
 * Drives the panel that offers a box for coins. init wires the buy and close buttons and stores
 * the box's resting position; showAnimated flies and grows the box in from a given point, and only
 * then shows the delayed part; hideAnimated shrinks the whole panel and sends a back event. Two
 * static helpers show modal dialogs for too few coins and return a future with the player's
 * answer.
 */
using Assets.Code.Currency;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using DG.Tweening;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Logger;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
namespace Assets.Code.Screens.Coins
{
    public class BuyBoxScreen : Screen
    {
        public BuySupriseBoxBinding buySupriseBoxBinding;

        /// <summary>
        /// True only once the show animation has finished and until the panel is hidden again.
        /// </summary>
        public bool isActive
        {
            get { return buySupriseBoxBinding.delayStuff.activeSelf; }
        }

        public UIClickForwarder buyBoxButton
        {
            get { return buySupriseBoxBinding.buyBoxButton; }
        }

        private Vector3 stopAnimationPosition;
        /// <summary>
        /// Call once before showAnimated, because showAnimated puts the box back at the stored
        /// position.
        /// </summary>
        public BuyBoxScreen init(int lotteryBoxPrice)
        {
            buyBoxButton.onClick.subscribe((_) => eventStream.push(ScreenEventBuyBoxClicked.instance));
            buySupriseBoxBinding.boxPriceText.text = lotteryBoxPrice.ToString();
            
            buySupriseBoxBinding.gameObject.SetActive(false);
            buySupriseBoxBinding.delayStuff.SetActive(false);
            // A copy of the box's resting position, which later moves don't change.
            stopAnimationPosition = buySupriseBoxBinding.boxGameObject.transform.localPosition;
            buySupriseBoxBinding.closeButton.onClick.subscribe(_ => hideAnimated());

            return this;
        }

        /// <summary>
        /// From() makes both tweens run from the given values to the current ones: the box moves
        /// from the start point's local position to its resting place and grows from 0.11 to full
        /// scale over 1 s.
        /// </summary>
        public void showAnimated(Transform startAnimationPositionParam)
        {
            buySupriseBoxBinding.gameObject.SetActive(true);
            buySupriseBoxBinding.delayStuff.gameObject.SetActive(false);
            buySupriseBoxBinding.boxGameObject.transform.localPosition = stopAnimationPosition;
            buySupriseBoxBinding.boxGameObject.transform.localScale = Vector3.one;
            buySupriseBoxBinding.boxGameObject.transform.DOLocalMove(startAnimationPositionParam.localPosition, 1f).From();
            buySupriseBoxBinding.boxGameObject.transform.DOScale(Vector3.one * 0.11f, 1f).From().OnComplete(() =>
            {
                buySupriseBoxBinding.delayStuff.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// The scale is put back to one after hiding, so the next showAnimated starts from full
        /// size; the back event is sent only once the shrink ends.
        /// </summary>
        public void hideAnimated()
        {
            const float animationDuration = 0.25f;
            buySupriseBoxBinding.transform.DOScale(Vector3.zero, animationDuration).OnComplete(() =>
            {
                buySupriseBoxBinding.gameObject.SetActive(false);
                buySupriseBoxBinding.delayStuff.gameObject.SetActive(false);
                buySupriseBoxBinding.transform.localScale = Vector3.one;
                eventStream.push(ScreenEventBackClicked.once);
            });
        }

        /// <summary>
        /// The future completes with true for "Yes" and false for "No"; the same action is given as
        /// the dialog's close action, so closing it also gives false.
        /// </summary>
        public static Future<bool> notEnoughCoinsDialog(DialogFactory dialogFactory)
        {
            Promise<bool> promise;

            var future = Future<bool>.async(out promise);

            var confirmBtn = new ModalDialog.ButtonData(new ModalDialog.ButtonCommonData("Yes", ModalDialog.ButtonColor.GREEN),
                new ModalDialog.BA_Code(() =>
                {
                    promise.complete(true);
                }));
            var closeBtnAction = new ModalDialog.BA_Code(() =>
            {
                promise.complete(false);
            });
            var closeBtn = new ModalDialog.ButtonData(new ModalDialog.ButtonCommonData("No", ModalDialog.ButtonColor.ORANGE),
                closeBtnAction);

            ModalDialog.run("Not enough coins.\nDo you want to buy more?", new These<ModalDialog.ButtonData, ModalDialog.ButtonData>(confirmBtn, closeBtn), dialogFactory.pool, closeBtnAction);

            return future;
        }

        /// <summary>
        /// Both the button and the close action complete with true, so the future only tells that
        /// the dialog was closed.
        /// </summary>
        public static Future<bool> notEnoughCoinsInfo(DialogFactory dialogFactory)
        {
            Promise<bool> promise;
            var future = Future<bool>.async(out promise);

            var closeBtnAction = new ModalDialog.BA_Code(() =>
            {
                promise.complete(true);
            });
            var closeBtn = new ModalDialog.ButtonData(new ModalDialog.ButtonCommonData("Close", ModalDialog.ButtonColor.GREEN), closeBtnAction);

            ModalDialog.run("Not enough coins.", F.thiz<ModalDialog.ButtonData, ModalDialog.ButtonData>(closeBtn), dialogFactory.pool, closeBtnAction);

            return future;
        }
    }
}
