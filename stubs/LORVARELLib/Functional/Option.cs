// Stand-in for the maker's general library: Option, a value that is there (Some) or not (None).
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Option<A> {
    public static readonly Option<A> None = new Option<A>();

    readonly A value;
    public readonly bool isSome;

    public Option(A value) {
      this.value = value;
      isSome = true;
    }

    public bool isEmpty => !isSome;
    public bool isDefined => isSome;
    public Option<A> none => None;
    public A get => isSome ? value : throw new IllegalStateException("#get on None");

    public A getOrElse(A orElse) => isSome ? value : orElse;
    public A getOrElse(Fn<A> orElse) => isSome ? value : orElse();
    public Option<B> map<B>(Fn<A, B> f) => isSome ? new Option<B>(f(value)) : Option<B>.None;
    public Option<B> flatMap<B>(Fn<A, Option<B>> f) => isSome ? f(value) : Option<B>.None;
    public Option<A> filter(Fn<A, bool> predicate) => isSome && predicate(value) ? this : None;
    public bool exists(Fn<A, bool> predicate) => isSome && predicate(value);
    public B fold<B>(B ifEmpty, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifEmpty;
    public B fold<B>(Fn<B> ifEmpty, Fn<A, B> ifSome) => isSome ? ifSome(value) : ifEmpty();
    public B fold<B>(B ifEmpty, B ifSome) => isSome ? ifSome : ifEmpty;

    public void voidFold(Action ifEmpty, Act<A> ifSome) {
      if (isSome) ifSome(value); else ifEmpty();
    }

    public void voreach(Act<A> f) { if (isSome) f(value); }

    public Option<A> tap(Act<A> f) {
      if (isSome) f(value);
      return this;
    }

    public IEnumerator<A> GetEnumerator() {
      if (isSome) yield return value;
    }

    public static implicit operator Option<A>(Option.NoneMarker _) => None;
    public static bool operator true(Option<A> o) => o.isSome;
    public static bool operator false(Option<A> o) => o.isEmpty;
    public static Option<A> operator |(Option<A> a, Option<A> b) => a.isSome ? a : b;

    public override bool Equals(object obj) =>
      obj is Option<A> o && o.isSome == isSome && (!isSome || EqualityComparer<A>.Default.Equals(value, o.value));
    public override int GetHashCode() => isSome ? EqualityComparer<A>.Default.GetHashCode(value) : 0;
    public override string ToString() => isSome ? $"Some({value})" : "None";
  }

  public static class Option {
    /// <summary>Converts to an empty Option of any type.</summary>
    public static readonly NoneMarker None = new NoneMarker();

    public struct NoneMarker {}

    public static A getOrNull<A>(Option<A> opt) where A : class => opt.isSome ? opt.get : null;
  }

  public static class OptionExts {
    public static Option<A> some<A>(this A a) => new Option<A>(a);
    /// <summary>The value when the condition holds.</summary>
    public static Option<A> opt<A>(this bool condition, A value) => condition ? new Option<A>(value) : Option<A>.None;
    public static Option<A> opt<A>(this bool condition, Fn<A> value) => condition ? new Option<A>(value()) : Option<A>.None;
    public static Option<A> flatten<A>(this Option<Option<A>> opt) => opt.isSome ? opt.get : Option<A>.None;
    public static A getOrNull<A>(this Option<A> opt) where A : class => Option.getOrNull(opt);
  }
}
