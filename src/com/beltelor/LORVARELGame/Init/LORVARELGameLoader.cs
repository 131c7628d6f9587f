using System;
using System.Collections;
using System.Collections.Immutable;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELGame.Data;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using ConfigResult = com.beltelor.LORVARELLib.Functional.Either<
  com.beltelor.LORVARELGame.Configuration.LORVARELConfigFetcher.Failure,
  com.beltelor.LORVARELGame.Configuration.ConfigJsonWithSource
>;

namespace com.beltelor.LORVARELGame.Init {
  /// <summary>
  /// Starts the game's configs: fetches them from the config server while the game loads, keeps the
  /// last good ones in prefs for the runs when the server does not answer in time, and parses them.
  /// The config server serves, under each base URL of LORVARELSettings.configurationUrls, the flavor's
  /// config "&lt;version&gt;.json", the framework's config "lorvarel.json" and "geocode.json".
  /// </summary>
  public static class LORVARELGameLoader {
    public static readonly Duration
      DEFAULT_WAIT_FOR_BACKGROUND_FETCH_FOR_CACHING = Duration.fromSeconds(30),
      DEFAULT_WAIT_FOR_GEOCODING_NOT_CACHED = Duration.fromSeconds(3),
      DEFAULT_WAIT_FOR_GEOCODING_CACHED = Duration.fromSeconds(1),
      DEFAULT_WAIT_FOR_CONFIGS_NOT_CACHED = Duration.fromSeconds(5),
      DEFAULT_WAIT_FOR_CONFIGS_CACHED = Duration.fromSeconds(2);

    /// <param name="waitForBackgroundFetch">How long each fetch may take; one that ends after the loader
    /// stopped waiting still updates the cache.</param>
    public static StartFetchConfigsStage startFetchConfigs(
      Duration waitForBackgroundFetch, Duration waitForGeocodingCached, Duration waitForGeocodingNotCached,
      CfgVer gameCfgVer, ImmutableArray<string> configurationUrls, LORVARELAnalytics analytics, ILog log
    ) => new StartFetchConfigsStage(
      waitForBackgroundFetch, waitForGeocodingCached, waitForGeocodingNotCached, gameCfgVer, configurationUrls, analytics, log
    );

    /// <summary>A document on the config server, and its last good version, kept in prefs.</summary>
    class CachedDocument {
      public readonly string name;
      readonly string key;
      /// <summary>The cached document from before this run's fetch.</summary>
      public readonly Option<string> previous;
      public readonly Future<ConfigResult> fetched;

      public CachedDocument(string name, ImmutableArray<string> urls, Duration timeout, ILog log) {
        this.name = name;
        key = "LORVARELGameLoader|cache|" + name;
        previous = json;
        fetched = LORVARELConfigFetcher.fetch(urls, name + ".json", timeout);
        fetched.onComplete(r => {
          foreach (var failure in r.leftValue) if (log.isDebug) log.debug($"Fetching {name} failed: {failure}");
          foreach (var json in r.rightValue) {
            try {
              Config.parse(json.json);
              PlayerPrefs.SetString(key, json.json);
            }
            catch (Exception e) { Log.error($"{json.source} is not JSON", e); }
          }
        });
      }

      /// <summary>The last good document: the fetched one once it has come and parses (it is cached then), else the one before.</summary>
      public Option<string> json => PlayerPrefs.HasKey(key) ? F.some(PlayerPrefs.GetString(key)) : F.none<string>();
    }

    /// <summary>Completes with None if the future has not completed within the limit.</summary>
    static Future<Option<A>> within<A>(Future<A> future, Duration limit) => Future<Option<A>>.async(p => {
      future.onComplete(a => p.tryComplete(F.some(a)));
      ASync.WithDelay(limit.seconds, () => p.tryComplete(F.none<A>()));
    });

    public class StartFetchConfigsStage {
      readonly CachedDocument game, lorvarel, geocode;
      readonly Future<Option<GeocodeResult>> geocodeResult;

      public StartFetchConfigsStage(
        Duration waitForBackgroundFetch, Duration waitForGeocodingCached, Duration waitForGeocodingNotCached,
        CfgVer gameCfgVer, ImmutableArray<string> urls, LORVARELAnalytics analytics, ILog log
      ) {
        game = new CachedDocument(gameCfgVer.name, urls, waitForBackgroundFetch, log);
        lorvarel = new CachedDocument("lorvarel", urls, waitForBackgroundFetch, log);
        geocode = new CachedDocument("geocode", urls, waitForBackgroundFetch, log);
        geocode.fetched.onComplete(r => {
          foreach (var json in r.rightValue)
            if (!geocode.previous.exists(p => p == json.json))
              analytics.report(new AE_Loader_GeocodeCacheUpdate(parseGeocode(json.json, GeocodeResult.Source.Service)));
        });
        geocodeResult = within(
          geocode.fetched, geocode.previous.isSome ? waitForGeocodingCached : waitForGeocodingNotCached
        ).map(r =>
          r.flatMap(_ => _.rightValue).map(j => parseGeocode(j.json, GeocodeResult.Source.Service))
          | geocode.previous.map(j => parseGeocode(j, GeocodeResult.Source.Cache))
        );
      }

      static GeocodeResult parseGeocode(string json, GeocodeResult.Source source) {
        var c = Config.parse(json);
        return new GeocodeResult(source, c.getString("country-code"), new ZipCode(c.optString("zip-code")));
      }

      /// <summary>
      /// Waits until the flavor's config has come, or the limit, which depends on whether a cached one
      /// exists, has passed since the start.
      /// </summary>
      public IEnumerator waitForGameCfgEnumerator(
        Duration startTime, Fn<bool, Duration> maxTime, LORVARELAnalytics analytics, ILog log
      ) {
        var hasCached = game.previous.isSome;
        var until = (startTime + maxTime(hasCached)).seconds;
        while (!game.fetched.isCompleted && Time.realtimeSinceStartup < until) yield return null;
        if (log.isDebug) log.debug($"Config {game.name}: {game.fetched.value}, cached={hasCached}");
        analytics.report(new AE_Loader_ReportConfigState(game.name, game.fetched.value, hasCached));
      }

      /// <summary>
      /// The flavor's config from its "game" key, or the default one where there is none or it does not
      /// parse; and the framework's config, built once the game first asks for it.
      /// </summary>
      public LORVARELGameLoader.IParseConfigsStageResult<A> parseConfigs<A>(
        string noAdsSku, Fn<IConfig, A> parseGameCfg, A defaultGameCfg, LORVARELAnalytics analytics, ILog log, ITiming timing
      ) {
        timing.openScope("game config");
        var gameCfg = defaultGameCfg;
        foreach (var json in game.json) {
          try { gameCfg = parseGameCfg(Config.parse(json)); }
          catch (Exception e) { Log.error($"Config {game.name} does not parse, using the default one", e); }
        }
        timing.closeScope();

        var lorvarelCfg = new DelayedInitSubsystem<LORVARELConfig>(() => {
          var hasCached = lorvarel.previous.isSome;
          analytics.report(new AE_Loader_InitCfg_LORVARELGame(hasCached));
          var limit = hasCached ? DEFAULT_WAIT_FOR_CONFIGS_CACHED : DEFAULT_WAIT_FOR_CONFIGS_NOT_CACHED;
          return within(lorvarel.fetched, limit).flatMap(result => {
            analytics.report(new AE_Loader_ReportConfigState(lorvarel.name, result, hasCached));
            return geocodeResult;
          }).map(geocoded => lorvarelConfig(noAdsSku, geocoded));
        });
        return new ParseConfigsStageResult<A>(gameCfg, lorvarelCfg);
      }

      /// <summary>The fetched or cached framework config; with none that parses, one that shows no ads.</summary>
      LORVARELConfig lorvarelConfig(string noAdsSku, Option<GeocodeResult> geocoded) {
        foreach (var json in lorvarel.json) {
          try { return new LORVARELConfig(Config.parse(json), noAdsSku, geocoded); }
          catch (Exception e) { Log.error($"Config {lorvarel.name} does not parse, using the default one", e); }
        }
        return new LORVARELConfig(Config.parse(DEFAULT_LORVAREL_CONFIG), noAdsSku, geocoded);
      }
    }

    const string DEFAULT_LORVAREL_CONFIG = @"{
      ""ads-enabled-when"": ""never"",
      ""banner"": { ""type"": ""Bottom"", ""networks"": [] },
      ""interstitial-networks"": [], ""incentivized-networks"": [], ""offerwall-networks"": [],
      ""links"": { ""rate"": """" }
    }";

    public interface IParseConfigsStageResult<A> {
      A gameCfg { get; }
      IDelayedInitSubsystem<LORVARELConfig> lorvarelCfgSubsystem { get; }
      /// <summary>The ads, built once the game first asks for them, after the framework's config.</summary>
      IDelayedInitSubsystem<LORVARELAds> initLORVARELAds<EditorAds>(
        LORVARELGame game, Option<ITiming> timing, Option<EditorAds> editorAds, ILog log
      ) where EditorAds : LORVARELAds;
    }

    class ParseConfigsStageResult<A> : IParseConfigsStageResult<A> {
      public A gameCfg { get; }
      public IDelayedInitSubsystem<LORVARELConfig> lorvarelCfgSubsystem { get; }

      public ParseConfigsStageResult(A gameCfg, IDelayedInitSubsystem<LORVARELConfig> lorvarelCfgSubsystem) {
        this.gameCfg = gameCfg;
        this.lorvarelCfgSubsystem = lorvarelCfgSubsystem;
      }

      public IDelayedInitSubsystem<LORVARELAds> initLORVARELAds<EditorAds>(
        LORVARELGame game, Option<ITiming> timing, Option<EditorAds> editorAds, ILog log
      ) where EditorAds : LORVARELAds =>
        new DelayedInitSubsystem<LORVARELAds>(() => {
          lorvarelCfgSubsystem.tryInit();
          return lorvarelCfgSubsystem.future.map(cfg => {
            if (log.isDebug) log.debug($"Initializing ads: {cfg.adsEnabledWhen}");
            return LORVARELAdsInitializer.initialize(
              cfg, game.analytics, game.iab, timing, editorAds.map(a => (LORVARELAds) a)
            );
          });
        });
    }
  }
}
