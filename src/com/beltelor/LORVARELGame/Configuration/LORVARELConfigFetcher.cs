using System.Collections;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELGame.Configuration {
  /// <summary>A config document as fetched, and the URL it came from.</summary>
  public class ConfigJsonWithSource {
    public readonly string json, source;

    public ConfigJsonWithSource(string json, string source) {
      this.json = json;
      this.source = source;
    }

    public override string ToString() => source;
  }

  /// <summary>Fetches config documents from the config server over HTTP.</summary>
  public static class LORVARELConfigFetcher {
    public class Failure {
      public readonly string message;
      public Failure(string message) { this.message = message; }
      public override string ToString() => message;
    }

    /// <summary>
    /// Asks each base URL in turn for the document until one answers; a request that has not
    /// answered within the timeout fails.
    /// </summary>
    public static Future<Either<Failure, ConfigJsonWithSource>> fetch(
      ImmutableArray<string> baseUrls, string document, Duration timeout
    ) => Future<Either<Failure, ConfigJsonWithSource>>.async(p => ASync.StartCoroutine(fetch(baseUrls, document, timeout, p)));

    static IEnumerator fetch(
      ImmutableArray<string> baseUrls, string document, Duration timeout, Promise<Either<Failure, ConfigJsonWithSource>> p
    ) {
      var failures = "";
      foreach (var baseUrl in baseUrls) {
        var url = baseUrl + document;
        var www = new WWW(url);
        var until = Time.realtimeSinceStartup + timeout.seconds;
        while (!www.isDone && Time.realtimeSinceStartup < until) yield return null;
        if (www.isDone && www.error == null) {
          p.complete(Either<Failure, ConfigJsonWithSource>.Right(new ConfigJsonWithSource(www.text, url)));
          yield break;
        }
        failures += $"{url}: {(www.isDone ? www.error : "timed out")}; ";
      }
      p.complete(Either<Failure, ConfigJsonWithSource>.Left(new Failure(failures)));
    }
  }
}
