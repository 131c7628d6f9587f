// Stand-in for the maker's general library: matching a value on its run-time type.
namespace com.beltelor.LORVARELLib.Functional.Matching {
  public static class MatcherExts {
    public static Matcher<A> match<A>(this A value) => new Matcher<A>(value);
  }

  public struct Matcher<A> {
    readonly A value;
    public Matcher(A value) { this.value = value; }

    public Matcher<A, R> returning<R>() => new Matcher<A, R>(value, Option<R>.None);
  }

  /// <summary>The first <c>when</c> whose type the value has gives the result.</summary>
  public struct Matcher<A, R> {
    readonly A value;
    readonly Option<R> result;

    public Matcher(A value, Option<R> result) {
      this.value = value;
      this.result = result;
    }

    public Matcher<A, R> when<T>(Fn<T, R> f) =>
      result.isEmpty && value is T t ? new Matcher<A, R>(value, F.some(f(t))) : this;

    public R getOrElse(Fn<R> orElse) => result.getOrElse(orElse);
  }
}
