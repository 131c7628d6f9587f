// Stand-in for the Unity engine's scene management: scenes are built by the builders registered with EngineHost.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement {
  public enum LoadSceneMode { Single, Additive }

  public struct Scene {
    internal readonly SceneData data;
    internal Scene(SceneData data) { this.data = data; }

    public string name => data?.name;
    public int buildIndex => data?.buildIndex ?? -1;
    public bool isLoaded => data != null && data.isLoaded;
    public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
  }

  /// Loads happen at the end of the current frame (or the start of the next, when called between frames);
  /// an asynchronous one takes a few frames.
  public static class SceneManager {
    public static int sceneCount => EngineHost.loaded.Count;
    public static Scene GetSceneAt(int index) => new Scene(EngineHost.loaded[index]);
    public static Scene GetActiveScene() => new Scene(EngineHost.activeScene);
    public static Scene GetSceneByName(string name) => new Scene(EngineHost.loaded.FirstOrDefault(s => s.name == name));

    public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
      EngineHost.sceneOps.Add((sceneName, mode, null));
    public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
      LoadScene(EngineHost.sceneName(sceneBuildIndex), mode);

    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
      var op = new AsyncOperation();
      EngineHost.sceneOps.Add((sceneName, mode, op));
      return op;
    }

    /// Unloads at once, destroying the scene's objects.
    public static bool UnloadScene(int sceneBuildIndex) {
      var s = EngineHost.loaded.FirstOrDefault(d => d.buildIndex == sceneBuildIndex && sceneBuildIndex >= 0);
      if (s != null) EngineHost.unload(s);
      return s != null;
    }
  }
}
