// Stand-in for the maker's general library: F, the shorthand constructors of the functional types.
using System;

namespace com.beltelor.LORVARELLib.Functional {
  public static class F {
    public static readonly Unit unit = Unit.instance;

    public static Option<A> none<A>() => Option<A>.None;
    public static Option<A> some<A>(A a) => new Option<A>(a);
    /// <summary>None when the value is null.</summary>
    public static Option<A> opt<A>(A a) => a == null ? Option<A>.None : new Option<A>(a);

    public static Tpl<A, B> t<A, B>(A a, B b) => new Tpl<A, B>(a, b);
    public static Tpl<A, B, C> t<A, B, C>(A a, B b, C c) => new Tpl<A, B, C>(a, b, c);
    public static Tpl<A, B, C, D> t<A, B, C, D>(A a, B b, C c, D d) => new Tpl<A, B, C, D>(a, b, c, d);

    public static These<A, B> these<A, B>(A a, B b) => new These<A, B>(a, b);
    public static These<A, B> thiz<A, B>(A a) => new These<A, B>(some(a), Option<B>.None);

    public static Lazy<A> lazy<A>(Fn<A> create) => new Lazy<A>(create);

    public static A throws<A>(Exception e) => throw e;

    /// <summary>Runs the action and keeps what it threw, if anything.</summary>
    public static Try doTry(Action action) {
      try {
        action();
        return new Try(Option<Exception>.None);
      }
      catch (Exception e) {
        return new Try(some(e));
      }
    }
  }

  public struct Try {
    public readonly Option<Exception> exception;
    public Try(Option<Exception> exception) { this.exception = exception; }
  }

  public struct Unit {
    public static readonly Unit instance = new Unit();
    public override string ToString() => "()";
  }

  /// <summary>Computes its value on the first <c>get</c> and keeps it.</summary>
  public class Lazy<A> {
    Fn<A> create;
    A value;

    public Lazy(Fn<A> create) { this.create = create; }

    public A get {
      get {
        if (create != null) {
          value = create();
          create = null;
        }
        return value;
      }
    }

    /// <summary>Forces the value, for callers that only want its side effects.</summary>
    public void getM() { var _ = get; }
  }

  public struct Either<A, B> {
    public readonly bool isLeft;
    readonly A left;
    readonly B right;

    public Either(A left) { isLeft = true; this.left = left; right = default; }
    public Either(B right) { isLeft = false; left = default; this.right = right; }

    public static Either<A, B> Left(A a) => new Either<A, B>(a);
    public static Either<A, B> Right(B b) => new Either<A, B>(b);

    public Option<A> leftValue => isLeft ? F.some(left) : Option<A>.None;
    public Option<B> rightValue => isLeft ? Option<B>.None : F.some(right);

    public R fold<R>(Fn<A, R> onLeft, Fn<B, R> onRight) => isLeft ? onLeft(left) : onRight(right);

    /// <summary>Maps whichever side there is.</summary>
    public Either<C, D> map<C, D>(Fn<A, C> onLeft, Fn<B, D> onRight) =>
      isLeft ? new Either<C, D>(onLeft(left)) : new Either<C, D>(onRight(right));

    public void voidFold(Act<A> onLeft, Act<B> onRight) {
      if (isLeft) onLeft(left); else onRight(right);
    }

    public override string ToString() => isLeft ? $"Left({left})" : $"Right({right})";
  }

  /// <summary>This (an A), That (a B) or Both.</summary>
  public struct These<A, B> {
    public readonly Option<A> thisValue;
    public readonly Option<B> thatValue;

    public These(A a, B b) : this(F.some(a), F.some(b)) {}

    internal These(Option<A> thisValue, Option<B> thatValue) {
      this.thisValue = thisValue;
      this.thatValue = thatValue;
    }
  }

  public static class TheseBuilderExts {
    public static ThisBuilder<A> thiz<A>(this A a) => new ThisBuilder<A>(a);
  }

  /// <summary>A This value waiting for the type of the other side.</summary>
  public struct ThisBuilder<A> {
    readonly A a;
    public ThisBuilder(A a) { this.a = a; }

    public These<A, B> t<B>() => new These<A, B>(F.some(a), Option<B>.None);
    public These<A, A> t() => t<A>();
  }

  /// <summary>One value of three possible types.</summary>
  public struct OneOf<A, B, C> {
    readonly object value;

    public OneOf(A a) { value = a; }
    public OneOf(B b) { value = b; }
    public OneOf(C c) { value = c; }

    public override string ToString() => value?.ToString() ?? "null";
  }
}
