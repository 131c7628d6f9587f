// Stand-in for the Unity engine's Application, Debug, Input, PlayerPrefs and script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
  public enum RuntimePlatform { WindowsPlayer = 2, Android = 11, IPhonePlayer = 8 }

  public static class Application {
    public static RuntimePlatform platform => EngineHost.platform;
    public static bool isEditor => EngineHost.isEditor;
    /// <summary>
    /// Always true here, even as the editor; in the Unity editor it is false outside play mode.
    /// </summary>
    public static bool isPlaying => true;
    /// <summary>
    /// Stored but unused: the host always steps frames of 1/60 second, whatever this holds.
    /// </summary>
    public static int targetFrameRate { get; set; } = -1;

    public static void OpenURL(string url) {
      EngineHost.openedUrls.Add(url);
      Console.WriteLine("OpenURL: " + url);
    }
  }

  /// A phone's screen in landscape.
  public static class Screen {
    /// <summary>
    /// Fixed here; Unity reports the device's real screen.
    /// </summary>
    public static int width = 1920, height = 1080;
    public static float dpi = 420;
  }

  public static class Debug {
    /// <summary>
    /// True only when the host runs as the editor; Unity's is also true in development builds.
    /// </summary>
    public static bool isDebugBuild => EngineHost.isEditor;
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine(message);
    public static void LogError(object message, Object context) => LogError(message);
    public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    public static void DrawLine(Vector3 start, Vector3 end) { }
  }

  public enum KeyCode { None = 0, Escape = 27, A = 97, F = 102, R = 114 }

  /// Keys queued with EngineHost.queueKey are down (and pressed) during the next frame; there is no mouse.
  public static class Input {
    public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
    public static bool GetMouseButton(int button) => false;
    public static Vector3 acceleration => EngineHost.acceleration;
  }

  /// Saved as JSON in EngineHost.prefsPath: read on first use, written on every change.
  public static class PlayerPrefs {
    class Store {
      public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
      public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
    }
    static Store store;

    static Store data {
      get {
        if (store != null) return store;
        // An empty file (a new temporary one) holds no prefs yet.
        store = File.Exists(EngineHost.prefsPath) && new FileInfo(EngineHost.prefsPath).Length > 0
          ? JsonSerializer.Deserialize<Store>(File.ReadAllText(EngineHost.prefsPath))
          : new Store();
        return store;
      }
    }
    internal static void reset() => store = null;

    public static void Save() => File.WriteAllText(EngineHost.prefsPath, JsonSerializer.Serialize(data));

    /// <summary>
    /// Every set and delete writes the file at once; Unity keeps changes in memory until Save or
    /// quit.
    /// </summary>
    static void set<A>(Dictionary<string, A> dict, string key, A value) {
      DeleteKey(key);
      dict[key] = value;
      Save();
    }
    public static void SetInt(string key, int value) => set(data.ints, key, value);
    public static void SetString(string key, string value) => set(data.strings, key, value);
    public static int GetInt(string key, int defaultValue = 0) => data.ints.TryGetValue(key, out var v) ? v : defaultValue;
    public static string GetString(string key, string defaultValue = "") => data.strings.TryGetValue(key, out var v) ? v : defaultValue;
    public static bool HasKey(string key) => data.ints.ContainsKey(key) || data.strings.ContainsKey(key);
    public static void DeleteKey(string key) {
      if (data.ints.Remove(key) | data.strings.Remove(key)) Save();
    }
  }

  [AttributeUsage(AttributeTargets.Field)]
  public sealed class SerializeField : Attribute { }

  [AttributeUsage(AttributeTargets.Field)]
  public class HeaderAttribute : Attribute {
    public HeaderAttribute(string header) { }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    internal readonly Type type;
    public RequireComponent(Type type) { this.type = type; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field)]
  public class FormerlySerializedAsAttribute : Attribute {
    public FormerlySerializedAsAttribute(string oldName) { }
  }
}
