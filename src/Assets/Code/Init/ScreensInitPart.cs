/*
 * Builds the screen controller over the menu, world, car, level and play screens, and routes their
 * clicks to screen changes, analytics reports and level loads. The constructor stores the
 * dependencies, initialises the start, settings and rate-us screens and creates the controller.
 * init must then be called once to wire every click stream and controller event. A level click
 * goes through loadSelectedLevel and loadLevel, which loads the scene by its label. A one-shot
 * handler on Level.onLevelStart then finishes in afterLevelLoad, which opens the play screen. A
 * small LoadState machine ignores level loads requested while one is already loading or playing.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Models;
using Assets.Code.Screens;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Init;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using System.Collections.Immutable;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Unlock;
using Assets.Code.Screens.Dialog;
using Assets.Code.Configuration;
using com.beltelor.LORVARELGame.AdNetworks;
using Assets.Code.Screens.Factories;
using Screen = Assets.Code.Screens.Screen;

namespace Assets.Code.Init {
    public partial class ScreensInitPart {
        protected readonly LORVARELAnalytics analytics;
        protected readonly ITLPIAB iab;
        readonly Option<BatchOps> batchOpt;
        /// <summary>
        /// 1-based level-load counts from gameConfig: on that load and every later one, the
        /// LORVAREL config or ads subsystem gets a tryInit call.
        /// </summary>
        readonly uint loadLORVARELConfigAt, loadLORVARELAdsAt;

        protected readonly DialogFactory dialogFactory;
        public readonly ScreenController sc;
        readonly bool singleLevelPack;
        public readonly bool useParentalGate;
        protected LevelNumber selectedLevelNumber;
        string testLevelName;
        
        protected readonly ScreensBinding screens;
        readonly RateUs rateUs;
        protected readonly RectTransform additionalButtonsPanel;
        readonly bool isLevelTestMode;

        public Option<CarsSkinModel> selectedCar { get; private set; }
        public IRxRef<WorldModel> selectedWorld { get; }

        readonly DataForGameType gameData;
        
        readonly ImmutableArray<WorldModel> wModels;
        protected readonly AdsInitPart adsPart;
        readonly Ferr2DT_PathTerrain menuTerrain;
        readonly ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens;
        readonly IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig;

        /// <summary>
        /// Count of level loads that reached afterLevelLoad; the load handler adds one to it to
        /// number the load in progress.
        /// </summary>
        uint levelsLoaded;
        bool bannerIsShowing;

        /// <summary>
        /// Read from the play camera's culling mask when the constructor runs.
        /// </summary>
        readonly int defaultCullingMask;
        readonly int menuCullingMask = SRLayers.Menu.mask;
        
        protected RectTransform settingsButton;
        protected RectTransform backButton;

        /// <summary>
        /// Starts at MENU; loadLevel moves it to LOADING and its scene-start handler moves it to
        /// PLAYING.
        /// </summary>
        LoadState loadState = LoadState.MENU;
        
        public ScreensInitPart(
            DataForGameType gameData,
            ImmutableArray<WorldModel> wModels,
            ScreensBinding screens,
            RateUs rateUs, RectTransform additionalButtonsPanel,
            IRxRef<WorldModel> selectedWorld,
            bool isLevelTestMode,
            AdsInitPart adsPart, Ferr2DT_PathTerrain menuTerrain,
            ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens,
            LORVARELAnalytics analytics, ITLPIAB iab, Option<BatchOps> batchOpt,
            IDelayedInitSubsystem<LORVARELConfig> lorvarelConfig,
            GameConfigBase gameConfig, DialogFactory dialogFactory,
            Future<Texture2D> mainLogoTextureReplacement,
            IEnumerable<Screen> additionalScreens = null, bool useParentalGate = true
        ) {
            this.screens = screens;
            this.rateUs = rateUs;
            this.additionalButtonsPanel = additionalButtonsPanel;
            this.isLevelTestMode = isLevelTestMode;
            this.gameData = gameData;
            this.wModels = wModels;
            this.adsPart = adsPart;
            this.menuTerrain = menuTerrain;
            this.buyWholeGameScreens = buyWholeGameScreens;
            this.lorvarelConfig = lorvarelConfig;
            this.dialogFactory = dialogFactory;
            this.analytics = analytics;
            this.iab = iab;
            this.batchOpt = batchOpt;
            this.selectedWorld = selectedWorld;
            this.useParentalGate = useParentalGate;
            
            loadLORVARELConfigAt = gameConfig.init.initLORVARELConfigAtNthLevelLoad;
            loadLORVARELAdsAt = gameConfig.init.initLORVARELAdsAtNthLevelLoad;

            this.dialogFactory = dialogFactory;
            // With exactly one world, Start skips world select; see onStartClickChangeScreen.
            singleLevelPack = wModels.Length == 1;
            // A null argument becomes an empty array, so screens.init always gets a sequence.
            additionalScreens = additionalScreens ?? ImmutableArray<Screen>.Empty;
            screens.init(additionalScreens);
            sc = new ScreenController(screens, selectedWorld, analytics, gameConfig);

            // Keeps LORVARELSettings.currentScreen in step with every screen change the controller
            // reports.
            sc.activeWithChangeData.subscribe(data => LORVARELSettings.currentScreen = data.some());
            
            // Uses the first world's play icon, so wModels must hold at least one world or the
            // indexer throws.
            screens.start.init(rateUs, lorvarelConfig.future, gameData.logoUiPrefab, wModels[0].binding.playIcon, mainLogoTextureReplacement);
            screens.settings.init(batchOpt, iab);
            rateUs.init(lorvarelConfig.future, gameConfig, dialogFactory.pool);
            defaultCullingMask = screens.play.camera.cullingMask;
        }

        /// <summary>
        /// Call once, after the constructor; each call clones new back and settings buttons and
        /// adds another set of subscriptions.
        /// </summary>
        public virtual void init() {
            screens.worldSelect.init(wModels);
            screens.parentalGate.firstInit(sc, dialogFactory);

            backButton = gameData.gamePrefabs.backButton.clone(null, null, additionalButtonsPanel);
            backButton.gameObject.uiClick().subscribe(_ => {
                analytics.report(new AE_UIButtonClick("Back"));
                sc.back();
            });

            screens.start.start.onClick.subscribe(_ => {
                analytics.report(new AE_UIButtonClick("Start"));
                sc.changeScreen(onStartClickChangeScreen);
            });
            
            screens.carSelect.carClick.subscribe(car => {
                selectedCar = car.some();
                // locked holds the car's isUnlocked value. When it is true the level select opens;
                // otherwise the car unlock screen opens, priced for this car, but only if it has
                // active buttons; otherwise the screen stays as it is.
                var locked = car.isUnlocked.value;
                if (locked) 
                    sc.changeScreen(screens.levelSelect);
                else if (screens.carUnlock.hasActiveButtons)
                    sc.changeScreen(screens.carUnlock.tap(a => 
                        a.setItemPrice(car.purchaseInfo))
                    );
                
                analytics.report(new AE_CarSelected(car.iapData.analyticsId, !locked));
            });

            screens.worldSelect.worldClick.subscribe(w => {
                // Clicks are ignored unless world select is the active screen, so a late click
                // cannot change the selected world from another screen.
                if (sc.active.value != screens.worldSelect) return;
                selectedWorld.value = w;
                // A world counts as open if it is unlocked outright or by time. A closed world
                // opens the unlock screen only when that screen has active buttons, and otherwise
                // shows an info dialog.
                var unlocked = w.isUnlocked || w.isUnlockedTimed;
                analytics.report(new AE_WorldSelected(selectedWorld.value.name, !unlocked));
                if (unlocked) {
                    sc.changeScreen(onWorldSelectClickChangeScreen);
                } else {
                    if (screens.worldUnlock.hasActiveButtons) {
                        sc.changeScreen(screens.worldUnlock);
                    }
                    else {
                        dialogFactory.createShortInfo("No connection to the Internet", "Close",
                            ModalDialog.ButtonColor.ORANGE);
                    }
                }
            });

            // Every buy-whole-game button, including the one on world select, starts hidden.
            buyAllSetActive(false, false, buyWholeGameScreens, screens);
            screens.levelSelect.levelClick.subscribe(level => {
                // Levels the selected world refuses are dropped before selectedLevelNumber
                // changes, so a refused click leaves the last level selected.
                if (!selectedWorld.value.canPlayLevel(level)) return;
                selectedLevelNumber = (LevelNumber) level;
                loadSelectedLevel();
            });

            // Starting at int.MinValue means the first event can never match a frame count. Every
            // later event in the same frame is skipped, whatever its type.
            var lastScreenEventFrame = int.MinValue;
            sc.eventStream.subscribe(e => {
                // GAM-444 - Workaround to avoid being sent twice sometimes.
                if (lastScreenEventFrame == Time.frameCount) return;
                lastScreenEventFrame = Time.frameCount;

                if (Log.isDebug) Log.rdebug($"Screen Controller event: {e}");
                var handled = handleScreenEvent(e);
                if (!handled) Log.error("Unhandled screen event: " + e);
            });
            screens.play.finished.subscribe(data => {
                onLevelCompleted(data);
                // After a finished level the world is checked again, because a timed unlock can
                // have run out. If it has, the history is rewound to world select, the unlock
                // screen is opened from there, and a dialog reports it.
                if (!selectedWorld.value.isUnlocked && !selectedWorld.value.isUnlockedTimed) {
                    sc.backTo(screens.worldSelect);
                    sc.changeScreen(screens.worldUnlock);

                    dialogFactory.createShortInfo("Time over", "Close", ModalDialog.ButtonColor.ORANGE);
                }
                else {
                    sc.changeScreen(screens.levelFinished);
                }
            });

            bannerIsShowing = false;

            settingsButton = gameData.gamePrefabs.settingsButton.clone(null, null, additionalButtonsPanel);
            settingsButton.gameObject.uiClick().subscribe(_ => sc.changeScreen(screens.settings));

            screens.settings.close.onClick.subscribe(_ => {
                analytics.report(new AE_UIButtonClick("Close Settings"));
                sc.back();
            });

            screens.levelFinished.showInterstitial.subscribe(_ => {
                // Calls showInterstitial on each element that adsPart.ads currently holds; if it
                // holds none, only the rate-us prompt is shown.
                foreach (var a in adsPart.ads.value) {
                    a.showInterstitial();
                }
                rateUs.show(false);
            });
            
            screens.settings.redeemCode.onClick.subscribe(_ => {
                analytics.report(new AE_UIButtonClick("Batch redeem"));
                // Without a BatchOps instance, only an error is logged and the typed code is not
                // sent.
                batchOpt.voidFold(() => Log.error("Batch not initialized"), _batch => _batch.redeemCode(screens.settings.redeemField.text));
            });

            sc.active.subscribe(screenChanged);
            // The ads and the offerwall may be ready after a screen shows: that screen gets them then.
            sc.active.zip(adsPart.ads.toRxVal()).subscribe(t => fitBanner(t._1));
            // Like the banner, the offerwall is refitted whenever either the active screen or the
            // offerwall future changes.
            sc.active.zip(adsPart.offerwallF.toRxVal()).subscribe(t => fitOfferwall(t._1));
        }

        protected virtual void onLevelCompleted(LevelCompletedData data) {
            // The world records the result first; its returned value is passed to the
            // level-finished screen, which shows it for the same level number.
            var maybeRes = selectedWorld.value.levelCompleted(selectedLevelNumber, data);
            screens.levelFinished.refresh(selectedLevelNumber, data, maybeRes, Option.None);
        }

        protected virtual bool hideBackButton(Screen s) => s is StartScreen;

        /// <summary>
        /// Returns true when the event is consumed; overrides can handle their own events and fall
        /// back to this, and a false result is logged as an error by init.
        /// </summary>
        protected virtual bool handleScreenEvent(ScreenEvent evt) {
            if (evt is ScreenEventRestartClicked) {
                sc.backTo(screens.levelSelect);
                loadSelectedLevel();
                return true;
            }
            if (evt is ScreenEventHomeClicked) {
                sc.backTo(screens.levelSelect);
                return true;
            }
            if (evt is ScreenEventCarSelectClicked) {
                sc.backTo(screens.carSelect);
                return true;
            }
            if (evt is ScreenEventNextLevelClicked) {
                // With numberOfLevels 10 and the selected value at 10 (or above), Next goes back
                // one screen instead of loading a level 11.
                if (selectedLevelNumber.value >= selectedWorld.value.binding.numberOfLevels) sc.back();
                else nextLevel();
                return true;
            }

            // The option holds the event only when it is a back event; a times of 3 calls back
            // three times, and a times of 0 still counts as handled.
            foreach (var back in F.opt(evt as ScreenEventBackClicked)) {
                for (var i = 0; i < back.times; i++) sc.back();
                return true;
            }
            return false;
        }

        protected virtual Screen onStartClickChangeScreen {
            // The cast gives both branches of the conditional the common type Screen.
            get { return singleLevelPack ? screens.carSelect : (Screen) screens.worldSelect; }
        }

        protected virtual Screen onWorldSelectClickChangeScreen {
            get { return screens.carSelect; }
        }

        /// <summary>
        /// None until a car is clicked in car select; the play screen then gets no car sprites.
        /// </summary>
        protected virtual Option<CarSprites> selectedCarSprites => selectedCar.map(a => a.prefab);

        protected virtual void nextLevel() {
            selectedLevelNumber = selectedLevelNumber.next;
            loadSelectedLevel();
        }

        /// <summary>
        /// Returns loadLevel's result; a load refused by the state check sends no level-started
        /// report.
        /// </summary>
        protected virtual bool loadSelectedLevel() {
            var ret = loadLevel(selectedLevelNumber, selectedWorld.value, carPhysics, selectedCarSprites, screens);
            if (ret) analytics.report(new AE_LevelStarted(selectedLevelLabel));
            return ret;
        }

        string selectedLevelLabel => selectedWorld.value.getLevelLabel(selectedLevelNumber);

        /// <summary>
        /// Only world select's buy-all button follows worldSelectActive; every other listed screen
        /// follows active.
        /// </summary>
        public void buyAllSetActive(bool active, bool worldSelectActive,
            ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens, ScreensBinding screens) {
            foreach (var screen in buyWholeGameScreens) screen.buyAllContent.gameObject.SetActive(active);
            screens.worldSelect.buyAll.gameObject.SetActive(worldSelectActive);
        }

        enum LoadState { MENU, LOADING, PLAYING }

        bool loadLevel(
            LevelNumber level,
            WorldModel world, BaseCar car, Option<CarSprites> carSprites,
            ScreensBinding screens
        ) {
            // Any state other than MENU rejects the call, so a second level click during loading
            // or play is logged and ignored.
            if (loadState != LoadState.MENU) {
                if (Log.isInfo) Log.info("Load level called in wrong state: " + loadState);
                return false;
            }

            loadState = LoadState.LOADING;
            world.levelStarted(level);
            // Gravity is set per world before the scene loads, so the new level starts with that
            // world's value.
            Physics2D.gravity = new Vector2(0, world.binding.gravity);

            screens.loading.gameObject.SetActive(true);

            var sceneName = world.getLevelLabel(level);

            // Declared as null first so the lambda can refer to itself and unsubscribe; it then
            // runs for this load only.
            Act<Level> loadHandler = null;
            loadHandler = _ => {
                Level.onLevelStart -= loadHandler;
                // levelsLoaded is raised later in afterLevelLoad, so this is the 1-based number of
                // the current load. With 2 earlier loads and a threshold of 3, loadedAt is 3 and
                // tryInit runs now and on every later load.
                var loadedAt = levelsLoaded + 1;

                if (loadedAt >= loadLORVARELConfigAt) {
                    if (Log.isDebug) Log.rdebug($"Trying to init LORVAREL Config at level load {loadedAt}");
                    lorvarelConfig.tryInit();
                }
                if (loadedAt >= loadLORVARELAdsAt) {
                    if (Log.isDebug) Log.rdebug($"Trying to init LORVAREL Ads at level load {loadedAt}");
                    adsPart.subsystem.tryInit();
                }

                loadState = LoadState.PLAYING;
                afterLevelLoad(sceneName, world, car, carSprites, level, screens, adsPart.bannerIsShowing);
            };
            // Subscribed before LoadScene, so the level's start event cannot fire before the
            // handler is attached.
            Level.onLevelStart += loadHandler;
            SceneManager.LoadScene(sceneName);

            return true;
        }

        /// <summary>
        /// levelId receives the LevelNumber from loadLevel. moveGUIUp is the ads part's
        /// banner-showing value, passed on to the play screen.
        /// </summary>
        void afterLevelLoad(string label, WorldModel world, BaseCar car, Option<CarSprites> carSprites, LevelId levelId,
            ScreensBinding screens, IRxVal<bool> moveGUIUp) {
            levelsLoaded++;
            screens.loading.gameObject.SetActive(false);
            screens.play.gameObject.SetActive(true);

            // Forces a collection right after the scene switch, before the play screen is built.
            GC.Collect();
            // Transition to in-game screen
            sc.changeScreen(
                screens.play.init(car, carSprites, world.binding, label, levelId, moveGUIUp)
            );

            // Each of the world's load callbacks runs once per level load, after the play screen
            // is opened.
            foreach (var callback in world.onLoadCallbacks) {
                callback.run();
            }
        }

        /// <summary>
        /// Car physics come from the selected world's binding; only the sprites depend on the
        /// clicked car.
        /// </summary>
        BaseCar carPhysics => selectedWorld.value.binding.carPhysics;
    }
}
