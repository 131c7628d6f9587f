// Stand-in for the maker's general library: reactive values, which push their current value on subscribe and each new one after it.
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface IRxVal<A> : IObservable<A> {
    A value { get; }
    /// <summary>A value that follows this one.</summary>
    new IRxVal<B> map<B>(Fn<A, B> f);
  }

  public interface IRxRef<A> : IRxVal<A> {
    new A value { get; set; }
  }

  /// <summary>A value that changes; built from a source, it follows it.</summary>
  public class RxVal<A> : Observable<A>, IRxVal<A> {
    A _value;

    protected RxVal(A initial) { _value = initial; }

    /// <summary>Starts at <paramref name="initial"/>; <paramref name="follow"/> hooks the setter to the source.</summary>
    public RxVal(A initial, Act<Act<A>> follow) : this(initial) { follow(setValue); }

    public A value => _value;

    public new IRxVal<B> map<B>(Fn<A, B> f) => new RxVal<B>(f(_value), set => subscribe(a => set(f(a))));

    protected void setValue(A a) {
      if (EqualityComparer<A>.Default.Equals(_value, a)) return;
      _value = a;
      submit(a);
    }

    public override ISubscription subscribe(Act<A> onEvent) {
      var sub = base.subscribe(onEvent);
      onEvent(_value);
      return sub;
    }

    public override string ToString() => $"RxVal({_value})";
  }

  public class RxRef<A> : RxVal<A>, IRxRef<A> {
    public RxRef(A initial) : base(initial) {}

    public new A value {
      get => base.value;
      set => setValue(value);
    }

    public IRxVal<A> asVal => this;
  }

  public static class RxRef {
    public static RxRef<A> a<A>(A initial) => new RxRef<A>(initial);
  }

  public static class RxValExts {
    public static IRxVal<Tpl<A, B>> zip<A, B>(this IRxVal<A> a, IRxVal<B> b) =>
      new RxVal<Tpl<A, B>>(F.t(a.value, b.value), set => {
        a.subscribe(_ => set(F.t(a.value, b.value)));
        b.subscribe(_ => set(F.t(a.value, b.value)));
      });

    public static IRxVal<Tpl<A, B, C>> zip<A, B, C>(this IRxVal<A> a, IRxVal<B> b, IRxVal<C> c) =>
      a.zip(b).zip(c).map(t => F.t(t._1._1, t._1._2, t._2));

    /// <summary>True when any of them equals <paramref name="searched"/>.</summary>
    public static IRxVal<bool> anyOf(this IEnumerable<IRxVal<bool>> rxs, bool searched) {
      var all = rxs.ToArray();
      Fn<bool> any = () => all.Any(rx => rx.value == searched);
      return new RxVal<bool>(any(), set => { foreach (var rx in all) rx.subscribe(_ => set(any())); });
    }

    /// <summary>Each change as (old, new).</summary>
    public static IObservable<Tpl<A, A>> changes<A>(this IRxVal<A> rx) =>
      new Observable<Tpl<A, A>>(f => {
        var last = rx.value;
        var first = true;
        return rx.subscribe(a => {
          if (first) first = false;
          else {
            var old = last;
            last = a;
            f(F.t(old, a));
          }
        });
      });
  }
}
