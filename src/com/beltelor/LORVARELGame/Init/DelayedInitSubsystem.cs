using com.beltelor.LORVARELLib.Concurrent;

namespace com.beltelor.LORVARELGame.Init {
  /// <summary>A part of the framework that starts when the game first asks for it.</summary>
  public interface IDelayedInitSubsystem<A> {
    /// <summary>Completes once the part has started.</summary>
    Future<A> future { get; }
    /// <summary>Starts the part; later calls do nothing.</summary>
    void tryInit();
  }

  public class DelayedInitSubsystem<A> : IDelayedInitSubsystem<A> {
    public Future<A> future { get; }
    readonly Promise<A> promise;
    Fn<Future<A>> init;

    public DelayedInitSubsystem(Fn<Future<A>> init) {
      this.init = init;
      future = Future<A>.async(out promise);
    }

    public void tryInit() {
      if (init == null) return;
      var start = init;
      init = null;
      start().onComplete(promise.complete);
    }
  }

  /// <summary>The version of a flavor's config, which names its document on the config server.</summary>
  public class CfgVer {
    public readonly string name;
    public CfgVer(string name) { this.name = name; }
    public override string ToString() => name;
  }
}
