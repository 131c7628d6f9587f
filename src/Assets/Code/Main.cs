/*
 * Scene-level component holding inspector references to screens, audio, UI panels and menu
 * objects. In Awake it passes the age question binding to AgeQuestionAdNet as an option and builds
 * three fixed arrays that group screens by role. It then initialises TestingShortcuts and, only in
 * the editor, creates a PerformanceTest object. The arrays are set only in Awake, so code reading
 * them before Awake sees default, uninitialised ImmutableArray values.
 */
using System.Collections.Immutable;
using System.IO;
using Assets.Code.GameType;
using Assets.Code.Performance;
using Assets.Code.Pony;
using Assets.Code.Screens;
using Assets.Code.Screens.Unlock;
using Assets.Code.Utils;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using DG.Tweening;
using TypeSafe;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;


namespace Assets.Code {
    public class Main : MonoBehaviour, IMB_Awake {
        public const bool useInterpolation = true;

        public DataForGameType gameData;

        public ScreensBinding screens;

        public RateUs rateUs;

        public RectTransform additionalButtonsPanel;

        /// <summary>
        /// Read-only access to the serialized _offerwallButtonPositions field.
        /// </summary>
        public OfferwallButtonPositions offerwallButtonPositions { get { return _offerwallButtonPositions; } }

        public SpriteRenderer background;
        public UIClickForwarder noAds;
        
        [SerializeField] private OfferwallButtonPositions _offerwallButtonPositions;

        public Ferr2DT_PathTerrain menuTerrain;

        public AudioSource backgroundAudio;

        public AudioBinding audioBinding;

        public GameObject splashGo;
        public GameObject smokeGo;

        public ImmutableArray<ItemUnlockScreen> unlockScreens { get; private set; }
        public ImmutableArray<ItemUnlockScreenWithAds> unlockScreensWithAds { get; private set; }
        public ImmutableArray<IHasBuyWholeGameButton> buyWholeGameScreens { get; private set; }

        public RectTransform canvasForeground;
        
        public AgeQuestionBinding ageQuestionBinding;

        public void Awake() {
            AgeQuestionAdNet.prefab = F.opt(ageQuestionBinding);

            // worldUnlock appears in all three arrays, and noAds and carUnlock appear in both
            // unlockScreens and buyWholeGameScreens.
            unlockScreens = ImmutableArray.Create<ItemUnlockScreen>(
                screens.worldUnlock, screens.carUnlock, screens.noAds
            );
            unlockScreensWithAds = ImmutableArray.Create<ItemUnlockScreenWithAds>(
                screens.worldUnlock
            );
            buyWholeGameScreens = ImmutableArray.Create<IHasBuyWholeGameButton>(
                screens.worldSelect, screens.worldUnlock, screens.carUnlock, screens.noAds
            );
            TestingShortcuts.init();
            // Application.isEditor is true only inside the editor, so builds never create the
            // PerformanceTest object.
            if (Application.isEditor) {
                new GameObject("Performance").AddComponent<PerformanceTest>();
            }
        }
    }
}
