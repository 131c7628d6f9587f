// Stand-in for the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy): there is no Java here, so calls do nothing.
namespace UnityEngine {
  public class AndroidJavaObject {
    public AndroidJavaObject(string className, params object[] args) { }
    public void Call(string methodName, params object[] args) { }
    public void CallStatic(string methodName, params object[] args) { }
    /// A Java object comes back as a blank AndroidJavaObject; other results as their defaults.
    public T CallStatic<T>(string methodName, params object[] args) =>
      typeof(T) == typeof(AndroidJavaObject) ? (T) (object) new AndroidJavaObject(methodName) : default;
  }

  public class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) : base(className) { }
  }

  /// Java never calls it back here.
  public class AndroidJavaProxy {
    public AndroidJavaProxy(string javaInterface) { }
    public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
  }
}
