/*
 * Runs a lottery of up to three boxes, each holding a random locked car skin from the selected
 * world. Awake clones one box per target and wires up its clicks; play picks the cars and resets
 * the boxes for a round. The first box clicked costs boxPrice and unlocks its car. openInWave then
 * reveals the other boxes one every 1.5 s, and their cars can be bought for additionalCarPrice.
 * Once every shown box is open, the great button appears; pressing it plays the box tweens
 * backwards and pushes a back event. The opened and greatPressed flags are shared by all these
 * callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Configuration.CoinsSettings;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Code.Screens.Lottery {
    public class LotteryScreen : Screen, IMB_Update, IMB_Awake {
        public LotteryBoxBinding prefab;
        public Transform[] targets;
        public com.beltelor.LORVARELLib.Components.UIClickForwarder greatButton;
        private GameCoinsModel gameCoins;
        private GameCoinsView gameCoinsView;
        private Assets.Code.Configuration.CoinsSettings.Lottery lotteryCfg;
        /// <summary>
        /// Index i of boxes matches targets[i] and the car at randomCars[i].
        /// </summary>
        private readonly List<LotteryBoxBinding> boxes = new List<LotteryBoxBinding>();
        private readonly List<CarsSkinModel> randomCars = new List<CarsSkinModel>();
        public bool boxesOpened {
            get { return opened; }
        }

        public LotteryScreen init(GameCoinsModel gameCoins, GameCoinsView gameCoinsView,
            Assets.Code.Configuration.CoinsSettings.Lottery lotteryCfg) {
            this.gameCoins = gameCoins;
            this.gameCoinsView = gameCoinsView;
            this.lotteryCfg = lotteryCfg;
            return this;
        }

        public void Update() {
            foreach (var b in boxes) {
                // Turns each shine 15 degrees per second around the z axis.
                b.spinningShine.Rotate(new Vector3(0, 0, 1), Time.deltaTime * 15);
            }
        }

        public void play() {
            // Clearing opened makes the next box click count as a new paid first pick.
            opened = false;
            greatPressed = false;
            greatButton.gameObject.SetActive(opened);

            // With no selected world, play leaves the boxes and cars of the previous round as they
            // are.
            if (selectedWorld != null) {
                var cars = selectedWorld.value.carsSkinModels.Where(car => !car.isUnlocked.value).ToList();
                randomCars.Clear();
                // With fewer than three locked cars, only that many boxes are used. For example,
                // with two locked cars, boxes 0 and 1 are prepared and box 2 is hidden.
                int n = System.Math.Min(cars.Count, 3);
                for (int i = 0; i < n; i++) {
                    var c = cars[Random.Range(0, cars.Count)];
                    randomCars.Add(c);
                    // Removing each picked car keeps the same car from being chosen twice.
                    cars.Remove(c);
                }

                for (int i = 0; i < n; i++) {
                    prepareBox(boxes[i]);
                }

                for (int i = n; i < 3; i++) {
                    boxes[i].gameObject.SetActive(false);
                }
            }
        }

        static void prepareBox(LotteryBoxBinding lotteryBoxBinding) {
            // A box hidden in an earlier round, for lack of cars, shows again.
            lotteryBoxBinding.gameObject.SetActive(true);
            lotteryBoxBinding.opened = false;
            lotteryBoxBinding.openingFlash.gameObject.SetActive(false);
            lotteryBoxBinding.openingFlashBang.gameObject.SetActive(false);
            lotteryBoxBinding.carButton.gameObject.SetActive(false);
            lotteryBoxBinding.box.SetActive(true);
            lotteryBoxBinding.glitter.Play();
            // The scale is reset to one before the tween is rebuilt and restarted.
            lotteryBoxBinding.boxDoTween.gameObject.transform.localScale = Vector3.one;
            lotteryBoxBinding.boxDoTween.CreateTween();
            lotteryBoxBinding.boxDoTween.DORestart();
            // A random delay of 0.25 to 2 s keeps the boxes from shaking together.
            ASync.WithDelay(Random.Range(0.25f, 2f), () => {
                lotteryBoxBinding.boxShake.CreateTween();
                lotteryBoxBinding.boxShake.DORestart();
            });
        }

        void openBox(LotteryBoxBinding subLotteryBoxBinding, CarsSkinModel carToshow, bool fireworks) {
            subLotteryBoxBinding.opened = true;
            if (fireworks) {
                subLotteryBoxBinding.openingFlashBang.gameObject.SetActive(true);
                subLotteryBoxBinding.openingFlashBang.Play();
            }

            subLotteryBoxBinding.openingFlash.gameObject.SetActive(true);
            subLotteryBoxBinding.openingFlash.Play();
            ASync.WithDelay(0.25f, () => {
                // If a new round has cleared opened within the 0.25 s delay, the box keeps its
                // closed look.
                if (!opened) {
                    return;
                }

                subLotteryBoxBinding.box.SetActive(false);
                subLotteryBoxBinding.carButton.setModel(carToshow, lotteryCfg.additionalCarPrice);
                subLotteryBoxBinding.carButton.gameObject.SetActive(true);
            });
        }

        void openInWave() {
            if (!opened) {
                return;
            }

            // Finds the first box in order that is shown and not yet open; boxes hidden in play
            // are skipped.
            var lotteryBoxBinding = boxes.FirstOrDefault(box => !box.opened && box.gameObject.activeSelf);
            if (lotteryBoxBinding != null) {
                int index = boxes.IndexOf(lotteryBoxBinding);
                if (index >= 0 && index < randomCars.Count) {
                    openBox(lotteryBoxBinding, randomCars[index], false);
                    // Each reveal schedules the next one, so the wave ends when no closed box is
                    // left and the great button shows.
                    ASync.WithDelay(1.5f, openInWave);
                } else {
                    Log.error($"LotteryScreen bad index: [{index}], {nameof(randomCars)}.Count == [{randomCars.Count}]");
                }
            }
            else {
                greatButton.gameObject.SetActive(opened);
                greatButton.transform.localScale = Vector3.one;
                // From() makes the button grow from zero up to full size over 0.25 s.
                greatButton.transform.DOScale(Vector3.zero, 0.25F).From();
            }
        }

        private bool opened = false;

        public void Awake() {
            for (var i = 0; i < targets.Length; i++) {
                boxes.Add(prefab.clone(null, null, targets[i]));
                LotteryBoxBinding lotteryBoxBinding = boxes[i];
                // The index is copied so that each closure keeps its own box number, not the
                // shared loop variable.
                int carToUnlock = i;
                lotteryBoxBinding.gameObject.uiClick().subscribe(_ => {
                    if (lotteryBoxBinding.opened) return;
                    if (!opened) {
                        // The first click of a round pays boxPrice and unlocks that box's car at
                        // no further cost.
                        gameCoins.coins -= lotteryCfg.boxPrice;
                        randomCars[carToUnlock].unlockPermanently();
                        gameCoinsView.gameObject.SetActive(true);
                        openBox(lotteryBoxBinding, randomCars[carToUnlock], true);
                        // opened is set here, before the 0.25 s reveal in openBox runs, so that
                        // check passes, and the wave starts 1.5 s later.
                        opened = true;
                        ASync.WithDelay(1.5f, openInWave);
                    }
                    else {
                        // After the first pick, clicking a closed box opens it early at no charge,
                        // and the wave then skips it.
                        openBox(lotteryBoxBinding, randomCars[carToUnlock], false);
                    }
                });
                lotteryBoxBinding.carButton.gameObject.uiClick().subscribe(_ => {
                    // A car that is already unlocked, such as the paid first pick or one bought
                    // before, ignores further clicks.
                    if (randomCars[carToUnlock].isUnlocked.value) {
                        return;
                    }
                    
                    if (gameCoins.coins >= lotteryCfg.additionalCarPrice) {
                        lotteryBoxBinding.openingFlashBang.gameObject.SetActive(true);
                        lotteryBoxBinding.openingFlashBang.Play();
                        gameCoins.coins -= lotteryCfg.additionalCarPrice;
                        randomCars[carToUnlock].unlockPermanently();
                    }
                    else {
                        // Without enough coins, nothing is deducted and a need-more-coins event is
                        // pushed.
                        eventStream.push(ScreenEventNeedMoreCoins.instance);
                    }
                });
            }
            greatButton.onClick.subscribe((_) => {
                // greatPressed blocks repeat taps while the button is shrinking; play clears it
                // again.
                if (greatPressed) {
                    return;
                }

                greatPressed = true;
                const float duration = 0.25f;
                greatButton.transform.DOScale(Vector3.zero, duration).OnComplete(() => {
                    greatButton.gameObject.SetActive(false);
                    greatButton.transform.localScale = Vector3.one;
                    // The wait is the longest box tween duration, but never less than 1 s, so the
                    // back event follows the reverse animations.
                    var waitTime = boxes.Select((box) => box.boxDoTween.duration).Aggregate(1f, Mathf.Max);
                    foreach (var box in boxes) {
                        box.boxDoTween.DOPlayBackwards();
                    }
                    ASync.WithDelay(waitTime, ()=>eventStream.push(new ScreenEventBackClicked(2)));
                });
            });
        }

        bool greatPressed = false;
    }
}
