// Stand-in for the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy): there is no Java here; an ad that a Java factory makes loads at once and shows by calling its listeners back.
using System;
using System.Linq;

namespace UnityEngine {
  public class AndroidJavaObject {
    readonly string className;
    readonly object[] args;
    bool visible;

    public AndroidJavaObject(string className, params object[] args) {
      this.className = className;
      this.args = args;
    }

    /// The ad objects that Java factories made: load calls their listeners' onLoaded on the next frame, show prints the ad.
    public void Call(string methodName, params object[] args) {
      void raise(string name) {
        foreach (var l in this.args.OfType<AndroidJavaProxy>()) EngineHost.javaCallbacks.Add(() => l.Invoke(name, new object[0]));
      }
      switch (methodName) {
        case "load": raise("onLoaded"); break;
        case "show":
          if (visible) break;
          Console.WriteLine($"[ad] {className} shown");
          raise("onShow");
          // A banner stays up until hidden; an interstitial is closed at once.
          if (className.Contains("Banner")) visible = true;
          else raise("onDismiss");
          break;
        case "hide":
          if (visible) Console.WriteLine($"[ad] {className} hidden");
          visible = false;
          break;
      }
    }

    public void CallStatic(string methodName, params object[] args) { }

    /// A Java object comes back as one named after its class and factory, keeping the arguments it was made with; other results as their defaults.
    public T CallStatic<T>(string methodName, params object[] args) =>
      typeof(T) == typeof(AndroidJavaObject) ? (T) (object) new AndroidJavaObject(className.Split('.').Last() + "." + methodName, args) : default;
  }

  public class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) : base(className) { }
  }

  /// Java calls it back only through the ad objects above.
  public class AndroidJavaProxy {
    public AndroidJavaProxy(string javaInterface) { }
    public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
  }
}
