// Stand-in for the maker's general library: the log, written to the engine's console.
using System;

namespace com.beltelor.LORVARELLib.Logger {
  public interface ILog {
    bool isDebug { get; }
    void debug(string msg);
  }

  /// <summary>Every level is on.</summary>
  public static class Log {
    public static readonly ILog defaultLogger = new DefaultLog();

    public static bool isDebug => true;
    public static bool isInfo => true;
    public static bool isWarn => true;
    public static bool isError => true;

    /// <summary>Debug message that stays in release builds.</summary>
    public static void rdebug(string msg) => UnityEngine.Debug.Log("[DEBUG] " + msg);
    public static void info(string msg) => UnityEngine.Debug.Log("[INFO] " + msg);
    public static void warn(string msg) => UnityEngine.Debug.LogWarning("[WARN] " + msg);
    public static void error(string msg) => UnityEngine.Debug.LogError("[ERROR] " + msg);
    public static void error(Exception e) => error(e.ToString());
    public static void error(string msg, Exception e) => error(msg + ": " + e);

    class DefaultLog : ILog {
      public bool isDebug => Log.isDebug;
      public void debug(string msg) => rdebug(msg);
    }
  }
}
