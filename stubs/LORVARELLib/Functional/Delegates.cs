// Stand-in for the maker's general library: its delegates and tuples, in the global namespace so that every file sees them with or without `using System`.

public delegate void Act<in A>(A a);
public delegate void Act<in A, in B>(A a, B b);
public delegate void Act<in A, in B, in C>(A a, B b, C c);
public delegate R Fn<out R>();
public delegate R Fn<in A, out R>(A a);
public delegate R Fn<in A, in B, out R>(A a, B b);

public struct Tpl<A, B> {
  public readonly A _1;
  public readonly B _2;

  public Tpl(A _1, B _2) { this._1 = _1; this._2 = _2; }

  public R ua<R>(Fn<A, B, R> f) => f(_1, _2);

  public override string ToString() => $"({_1}, {_2})";
}

public struct Tpl<A, B, C> {
  public readonly A _1;
  public readonly B _2;
  public readonly C _3;

  public Tpl(A _1, B _2, C _3) { this._1 = _1; this._2 = _2; this._3 = _3; }

  public void ua(Act<A, B, C> f) => f(_1, _2, _3);

  public override string ToString() => $"({_1}, {_2}, {_3})";
}

public struct Tpl<A, B, C, D> {
  public readonly A _1;
  public readonly B _2;
  public readonly C _3;
  public readonly D _4;

  public Tpl(A _1, B _2, C _3, D _4) { this._1 = _1; this._2 = _2; this._3 = _3; this._4 = _4; }

  public override string ToString() => $"({_1}, {_2}, {_3}, {_4})";
}
