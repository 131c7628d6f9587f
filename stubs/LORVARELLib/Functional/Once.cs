// Stand-in for the maker's general library: a function that runs only on its first call.
namespace com.beltelor.LORVARELLib.Functional {
  public static class Once {
    public static Builder<A> from<A>() => new Builder<A>();

    public struct Builder<A> {
      public Once<A, B> to<B>(Fn<A, B> f) => new Once<A, B>(f);
    }
  }

  /// <summary>Runs the function on the first call; later calls give the first result.</summary>
  public class Once<A, B> {
    readonly Fn<A, B> f;
    Option<B> result;

    public Once(Fn<A, B> f) { this.f = f; }

    public B run(A a) {
      if (result.isEmpty) result = F.some(f(a));
      return result.get;
    }
  }
}
