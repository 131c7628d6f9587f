/*
 * Runs the loading screen as one coroutine, which moves a progress slider and status text through
 * the boot sequence. It starts fetching configs, loads the main scene additively and runs misc
 * setup on its Main object. It then waits for the configs, parses the flavor-specific game config
 * and hands the remaining stages to InitializationController. Last it forces a GC and unloads the
 * loader scene. Each stage goes through one StageReporting, which advances the slider and opens a
 * Timing scope. Closed scopes are logged and sent to analytics against a shared static stopwatch.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.Utils;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using GreedyGame.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Init;

namespace Assets.Code.Init {
  using System.Collections.Immutable;

  public class Loader : MonoBehaviour, IMB_Start, IMB_OnValidate {
    /// <summary>
    /// Scene-load progress fractions at which loadMain reports timing events. They must stay
    /// ascending, because loadMain walks them with a single forward index.
    /// </summary>
    static readonly ImmutableArray<float> eventsOnProgress = ImmutableArray.Create(
      .25f, .5f, .75f, 1f
    );

    /// <summary>
    /// Slider bounds for the main-scene loading phase. Example: with 0.2 and 0.7, a half-loaded
    /// scene shows 0.2 + 0.5 * 0.5 = 0.45.
    /// </summary>
    [AdvancedInspector.RangeValue(0, 1), SerializeField] float
      sceneLoadStart = .2f,
      sceneLoadEnd = .7f;

    [SerializeField] RuntimeSceneRef mainScene;

    [SerializeField] Slider slider;
    [SerializeField] Text status;

    /// <summary>
    /// Timeouts in seconds. configFetchMaxTime picks between the two config values; the others go
    /// to startFetchConfigs as they are.
    /// </summary>
    [SerializeField] float
      waitForBackgroundFetchForCaching = LORVARELGameLoader.DEFAULT_WAIT_FOR_BACKGROUND_FETCH_FOR_CACHING.seconds,
      waitForGeocodingNotCachedS       = LORVARELGameLoader.DEFAULT_WAIT_FOR_GEOCODING_NOT_CACHED.seconds,
      waitForGeocodingCachedS          = LORVARELGameLoader.DEFAULT_WAIT_FOR_GEOCODING_CACHED.seconds,
      waitForConfigsNotCachedS         = LORVARELGameLoader.DEFAULT_WAIT_FOR_CONFIGS_NOT_CACHED.seconds,
      waitForConfigsCachedS            = LORVARELGameLoader.DEFAULT_WAIT_FOR_CONFIGS_CACHED.seconds
    ;

    [Serializable]
    struct InitStageText {
      public InitStageName stage;
      public string text;
    }

    [Serializable]
    struct Texts {
      public InitStageText[] stageTexts;
      public string
        startInitialization,
        loadingMainScene,
        loaded;
    }

    [SerializeField] Texts texts;

    /// <summary>
    /// Static, and never reset in this code, so "total" in every timing line counts from the first
    /// initialize call.
    /// </summary>
    static readonly System.Diagnostics.Stopwatch
      total = new System.Diagnostics.Stopwatch();

    static void progressEvent(int percentage, Duration stageDuration, LORVARELAnalytics analytics) =>
      registerTime("Progress " + percentage + "%", stageDuration, analytics);

    /// <summary>
    /// The stage text is built only when info logging is on, but the analytics event is reported at
    /// every log level. Total elapsed time is truncated to whole milliseconds.
    /// </summary>
    static void registerTime(string name, Duration stageDuration, LORVARELAnalytics analytics, string stageStr = null) {
      var elapsed = new Duration((int) total.ElapsedMilliseconds);
      if (Log.isInfo) {
        stageStr = stageStr ?? "stage=" + stageDuration.millis + "ms";
        Log.info("[" + nameof(Loader) + " stopwatch] " + name + ": total=" + elapsed.millis + "ms " + stageStr);
      }
      analytics.report(new AE_Loader_StageTiming(name, stageDuration, elapsed));
    }
    
    public void Start() {
      LORVARELGame.gameStart();
      startInit();
    }

    /// <summary>
    /// Public so a caller can run init in level-test mode. onFinish runs only after the loader
    /// scene has been unloaded.
    /// </summary>
    public void startInit(bool isLevelTestMode = false, Action onFinish = null) {
      if (Log.isDebug) Log.rdebug("[" + nameof(Loader) + "] Starting init - test=" + isLevelTestMode);
      StartCoroutine(initialize(isLevelTestMode, onFinish));
    }

    float sceneLoadRange => sceneLoadEnd - sceneLoadStart;
    float restLoadRange => 1f - sceneLoadEnd;
    void sceneLoadProgress(float p) {
      slider.value = sceneLoadStart + p * sceneLoadRange;
    }

    /// <summary>
    /// Counts one progress slot per InitStageName value, whether or not each stage is reported.
    /// </summary>
    static readonly int REST_TOTAL_STEPS = Enum.GetValues(typeof(InitStageName)).Length;

    uint currentStep;
    /// <summary>
    /// Called at each stage start and once at the end. Step 0 gives 0, and step n gives
    /// sceneLoadEnd + (n-1)/REST_TOTAL_STEPS * restLoadRange. Example: end 0.7 with 6 stages, step
    /// 3 gives 0.7 + 2/6 * 0.3 = 0.8. The field is copied first so the debug line shows the value
    /// before the increment.
    /// </summary>
    void loadProgress(Option<string> statusText) {
      var currentStep = this.currentStep;
      foreach (var text in statusText) status.text = text;
      slider.value = 
        currentStep == 0
        ? 0
        : sceneLoadEnd + (float) (currentStep - 1) / 
        REST_TOTAL_STEPS * 
        restLoadRange;
      if (Log.isDebug) Log.rdebug("[" + nameof(Loader) + " " + nameof(loadProgress) + $"] step={currentStep} slider={slider.value} {statusText}");
      this.currentStep++;
    }

    static CfgVer gameCfgVer {
      get {
        // Advanced and Pony each get their own version; any other flavor falls through to the last
        // one.
        switch (FKRsGeneratedBuildInfo.flavor) {
          case GameFlavor.Advanced:
            return new CfgVer("advanced-2");
          case GameFlavor.Pony:
            return new CfgVer("pony-2");
        }
        return new CfgVer("fkrs-3");
      }
    }

    /// <summary>
    /// Passed as a function, so waitForGameCfgEnumerator chooses the limit once it knows whether a
    /// cached config exists.
    /// </summary>
    Duration configFetchMaxTime(bool hasCached) => 
      Duration.fromSeconds(hasCached ? waitForConfigsCachedS : waitForConfigsNotCachedS);

    IEnumerator initialize(bool isLevelTestMode, Action onFinish)
    {
      status.text = texts.startInitialization;
      // Yields a frame so the status text is drawn before the heavier setup below.
      yield return null;

      Promise<Dictionary<string, Texture2D>> ggFakeTexturesP = null;
      IGreedyGameAgent ggAgent;
      // Devices wrap the real ad agent; the editor gets a fake agent built on a future.
      if (!Application.isEditor) {
        ggAgent = new RealGreedyGameAgent(GreedyGameAgent.Instance);
      }
      else {
        ggAgent = new FakeGreedyGameAgent(Future<Dictionary<string, Texture2D>>.async(out ggFakeTexturesP));
      }

      var ggInit = Parts.greedygame.opt(() => new GreedyGameLORVARELInit(ggAgent, null));
      
      var analyticsDeps = new LORVARELGame.AnalyticsDependencies(
        LORVARELGameAnalytics.googleAnalytics,
        LORVARELGameAnalytics.firebaseAnalytics,
        LORVARELAnalyticsSettings.instance
      );
      // analyticsDeps is also handed to InitializationController later, so the same clients serve
      // both.
      LORVARELAnalytics analytics = new LoaderAnalytics(new LORVARELAnalyticsReal(
        analyticsDeps.gaClient,
        analyticsDeps.firebaseAnalytics,
        analyticsDeps.settings
      ));

      analytics.report(new AE_ScreenView("Preload screen"), immediate: true);

      // Started after analytics setup, so reported totals leave out the agent and analytics
      // construction above.
      total.Start();
      ILog log = Log.defaultLogger;
      
      // Closed scopes are reported through registerTime with Timing's own formatted duration as
      // the stage text.
      var timing = new Timing(data => registerTime(data.scope, data.duration, analytics, "stage=" + data.durationStr));
      timing.openScope("root");

      // finish closes the innermost open scope whatever stage it names, so stage starts and
      // finishes must pair and nest correctly.
      var stageReporting = new StageReporting<InitStageName>(
        s => {
          loadProgress(stageNameToText(s));
          timing.openScope(s.ToString());
        },
        s => timing.closeScope()
      );

      var startTime = Duration.fromSeconds(Time.realtimeSinceStartup);

      stageReporting.start.Invoke(InitStageName.StartFetchConfigs);
      yield return null;
      // Started before the main scene loads and awaited only later, in the WaitingForConfigs
      // stage.
      var startFetchConfigsStage = LORVARELGameLoader.startFetchConfigs(
        Duration.fromSeconds(waitForBackgroundFetchForCaching),
        Duration.fromSeconds(waitForGeocodingCachedS),
        Duration.fromSeconds(waitForGeocodingNotCachedS),
        gameCfgVer,
        LORVARELSettings.configurationUrls,
        analytics,
        log
      );
      stageReporting.finish.Invoke(InitStageName.StartFetchConfigs);
      
      yield return loadMain(analytics);

      // If Main has no gameData, init stops here with an error and the loader scene stays loaded.
      var main = FindObjectOfType<Main>();
      if (main.gameData == null) {
        Log.error(nameof(Main) + "#" + nameof(Main.gameData) + " is null!");
        yield break;
      }
      
      // The no-ads SKU for the running platform is needed by parseConfigs.
      var noAdsSku = main.gameData.gameIAPs.noAds.skuForPlatform(Application.platform);
      
      yield return mainLoaded(main, stageReporting);

      stageReporting.start.Invoke(InitStageName.WaitingForConfigs);
      yield return null;
      yield return startFetchConfigsStage.waitForGameCfgEnumerator(startTime, configFetchMaxTime, analytics, log);
      stageReporting.finish.Invoke(InitStageName.WaitingForConfigs);

      stageReporting.start.Invoke(InitStageName.ParsingGameConfig);
      yield return null;
      // A shared throwing factory, so an unknown flavor fails the same way in the default switch
      // and in the parser lambda.
      Func<GameConfigBase> unknownFlavor = () => F.throws<GameConfigBase>(new ArgumentException($"Unknown game flavor: {FKRsGeneratedBuildInfo.flavor}"));
      GameConfigBase defaultConfig;
      switch (FKRsGeneratedBuildInfo.flavor) {
        case GameFlavor.FKRs:
          defaultConfig = DefaultGameConfigs.fkrs;
          break;
        case GameFlavor.Pony:
          defaultConfig = DefaultGameConfigs.pony;
          break;
        case GameFlavor.Advanced:
          defaultConfig = DefaultGameConfigs.advanced;
          break;
        default:
          defaultConfig = unknownFlavor();
          break;
      }
      // The parser reads the "game" key with the parser of the current flavor. defaultConfig is
      // passed alongside it.
      var parseConfigsStage = startFetchConfigsStage.parseConfigs(
        noAdsSku,
        (cfg) => {
          switch (FKRsGeneratedBuildInfo.flavor) {
            case GameFlavor.FKRs:
              return cfg.get("game", FKRsGameConfig.parser);
            case GameFlavor.Pony:
              return cfg.get("game", PonyGameConfig.parser);
            case GameFlavor.Advanced:
              return cfg.get("game", AdvancedGameConfig.parser);
            default:
              return unknownFlavor();
          }
        },
        defaultConfig,
        analytics,
        log,
        timing
      );
      
      // 0 for app init at load. 1 for init at 1st level start.
      if (parseConfigsStage.gameCfg.init.initLORVARELConfigAtNthLevelLoad == 0) {
        if (log.isDebug) log.debug("Trying to init LORVARELConfig at load.");
        parseConfigsStage.lorvarelCfgSubsystem.tryInit();
      }
      
      stageReporting.finish.Invoke(InitStageName.ParsingGameConfig);
      
      // Later stages use the same stageReporting, so the slider keeps advancing through them.
      yield return InitializationController.init(
        stageReporting, main,
        isLevelTestMode: isLevelTestMode,
        parseConfigsStage: parseConfigsStage,
        analyticsDependencies: analyticsDeps,
        ggInitOpt: ggInit,
        timing: timing,
        log: log
      );
      
      stageReporting.start.Invoke(InitStageName.GC);
      yield return null;
      // Runs inside its own GC stage, so the collection time shows up in the stage timings.
      GC.Collect();
      stageReporting.finish.Invoke(InitStageName.GC);

      // A final step after all stages, showing the loaded text.
      loadProgress(texts.loaded.some());
      yield return null;
      
      // Closes the "root" scope opened near the start, which reports the whole init duration.
      timing.closeScope();
      // The loader unloads its own scene by build index before signalling completion.
      var loaderScene = SceneManager.GetSceneByName(SRScenes.Loader.name);
      SceneManager.UnloadScene(loaderScene.buildIndex);
      onFinish?.Invoke();
    }

    /// <summary>
    /// Elapsed time here counts from the start of loadMain, not from the shared stopwatch. Events
    /// fire at 0%, at each threshold crossed and at 100%.
    /// </summary>
    IEnumerator loadMain(LORVARELAnalytics analytics) {
      status.text = texts.loadingMainScene;
      yield return null;
      
      var startTime = Time.realtimeSinceStartup;
      Func<Duration> elapsed = () => Duration.fromSeconds(Time.realtimeSinceStartup - startTime);

      progressEvent(0, elapsed(), analytics);

      var sceneLoading = SceneManager.LoadSceneAsync(mainScene.sceneName, LoadSceneMode.Additive);

      var progressEventIdx = 0;
      while (!sceneLoading.isDone) {
        // A while rather than an if, so one large progress jump fires every crossed threshold in
        // the same frame. Example: 0.3 to 0.8 reports 50 and then 75.
        while (
          progressEventIdx < eventsOnProgress.Length && 
          sceneLoading.progress >= eventsOnProgress[progressEventIdx]
        ) {
          progressEvent(Mathf.RoundToInt(eventsOnProgress[progressEventIdx] * 100f), elapsed(), analytics);
          progressEventIdx++;
        }
        sceneLoadProgress(sceneLoading.progress);
        yield return null;
      }
      progressEvent(100, elapsed(), analytics);
    }

    /// <summary>
    /// Runs the MiscInit stage against objects held by Main and caps the frame rate at 60.
    /// </summary>
    static IEnumerator mainLoaded(Main main, StageReporting<InitStageName> stageReporting) {
      stageReporting.start.Invoke(InitStageName.MiscInit);
      yield return null;

      Application.targetFrameRate = 60;
      WaterSplash.init(main.splashGo, main.smokeGo);
      AudioPlayer.init(new AudioPlayer(main.audioBinding));

      main.rateUs.init();
      
      initGiftiz();

      stageReporting.finish.Invoke(InitStageName.MiscInit);
    }

    /// <summary>
    /// Returns the text of the first entry whose stage matches, or none if no entry matches.
    /// </summary>
    Option<string> stageNameToText(InitStageName name) =>
      texts.stageTexts.collectFirst(t => (t.stage == name).opt(t.text));

    static void initGiftiz() {
    }

    /// <summary>
    /// Clamps the two bounds so start never exceeds end. Example: start 0.8 and end 0.5 both become
    /// 0.5.
    /// </summary>
    public void OnValidate() {
      sceneLoadStart = Math.Min(sceneLoadStart, sceneLoadEnd);
      sceneLoadEnd = Math.Max(sceneLoadStart, sceneLoadEnd);
    }
  }
}
