/*
 * Runs the buy-coins screen, which shows a dialog of buy buttons and, once coins are bought, a
 * transfer animation in place of the dialog. coinsAcquired hides the dialog, grows the transfer
 * panel in, scatters coins toward the coin counter while the shown amount changes, then shrinks
 * the panel. It returns a future of a future: the outer completes when the panel has grown in, the
 * inner when the whole animation is over, carrying the intent the screen was enabled with.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using Assets.Code.Screens.Events;
using DG.Tweening;
using System;
using com.beltelor.LORVARELLib.Reactive;
using Assets.Code.Currency;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Components;
using System.Collections.Generic;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Screens.Coins
{
    public class BuyCoinsScreen : Screen, IMB_OnEnable
    {
        [SerializeField] private BuyCoinsDialogBinding buyCoinsDialog;
        [SerializeField] private CoinTransferBinding coinTransferBinding;
        [SerializeField] private GameObject[] noAdsObjectsToDisable;
        
        private CoinTransferAnimation coinTransferAnimation;

        public bool isActive
        {
            get { return buyCoinsDialog.gameObject.activeSelf; }
        }

        public List<BuyCoinsButton> buttons
        {
            get { return buyCoinsDialog.buyCoinsButtons; }
        }
        /// <summary>
        /// Stored by enable so the finished animation can hand it back.
        /// </summary>
        private IScreenChangeIntent intent;

        /// <summary>
        /// The coin target is read through a function, so the icon's position is taken at the
        /// moment it is needed.
        /// </summary>
        public BuyCoinsScreen init(GameCoinsView gameCoinsView)
        {
            coinTransferAnimation = new CoinTransferAnimation(transform, coinTransferBinding.coinPrefab, () => gameCoinsView.iconPosition);
            return this;
        }

        public override void enable(IScreenChangeIntent intent)
        {
            base.enable(intent);
            this.intent = intent;
        }

        protected override void init()
        {
            base.init();
            buyCoinsDialog.gameObject.SetActive(true);
            buyCoinsDialog.closeButton.onClick.subscribe(_ => eventStream.push(ScreenEventBackClicked.once));
        }

        private bool animationRunning = false;
        /// <summary>
        /// Only one animation may run; a second call during a run logs an error and returns futures
        /// that are already done, holding the current intent.
        /// </summary>
        public Future<Future<IScreenChangeIntent>> coinsAcquired(int amount)
        {
            if (animationRunning)
            {
                Log.error(String.Format("{0}#{1}: Can't run two animations at once!", "BuyCoinsScreen", "coinsAcquired"));
                return Future.successful(Future.successful(intent));
            }

            animationRunning = true;
            buyCoinsDialog.gameObject.SetActive(false);
            coinTransferBinding.gameObject.SetActive(true);
            
            // Starts at the bought amount; the subscription writes each change of it to the amount
            // text until the transfer ends.
            var currencyCurrent = RxRef.a(amount);

            var textUpdateSub = currencyCurrent.subscribe(v => coinTransferBinding.amount.text = v.ToString());

            return Future<Future<IScreenChangeIntent>>.async(boxOpened =>
                coinTransferBinding.transform.DOScale(Vector3.one * 0.11f, 0.75f)
                    .From()
                    .OnComplete(() =>
                    {
                        // Once the panel has grown in, start the transfer and release the next promise
                        boxOpened.complete(Future<IScreenChangeIntent>
                            .async(boxClosed =>
                            {
                                // The 2 s duration is shared by the flying coins and the counter
                                // tween, so both end together.
                                Duration duration = 2.seconds();
                                coinTransferAnimation.spawnNewCoins(15, duration);

                                Future<Unit> transferAnimationF = Future.fromCoroutine(GameCoinsView.tweenCoins(currencyCurrent, 0, duration));
                                ASync.EveryFrame(() =>
                                {
                                    // Turns the shine 1 degree per frame; the callback returns
                                    // whether the transfer is still running.
                                    coinTransferBinding.spinningShine.Rotate(0f, 0f, 1f);

                                    return !transferAnimationF.isCompleted;
                                });

                                transferAnimationF.onComplete((_) =>
                                {
                                    textUpdateSub.unsubscribe();
                                    coinTransferBinding.transform.DOScale(Vector3.zero, 0.25f)
                                    .OnComplete(() =>
                                    {
                                        // The scale is reset and the flag cleared before the inner
                                        // future completes, so a follow-up call sees a finished
                                        // screen.
                                        coinTransferBinding.transform.localScale = Vector3.one;
                                        animationRunning = false;
                                        boxClosed.complete(intent);
                                    });
                                });
                            })
                        );
                    })
            );
        }

        /// <summary>
        /// Each time the screen is enabled it starts with the dialog shown and the transfer panel
        /// hidden.
        /// </summary>
        public void OnEnable()
        {
            buyCoinsDialog.gameObject.SetActive(true);
            coinTransferBinding.gameObject.SetActive(false);
        }

        public void disableNoAds()
        {
            foreach (GameObject item in noAdsObjectsToDisable)
            {
                item.SetActive(false);
            }
        }
    }
}
