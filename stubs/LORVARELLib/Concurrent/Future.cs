// Stand-in for the maker's general library: futures, values that come later from a promise or a coroutine, and run their callbacks when they do.
using System.Collections;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.LORVARELLib.Concurrent {
  public interface Promise<A> {
    /// <summary>Completes the future; completing it twice is an error.</summary>
    void complete(A value);
    /// <summary>Completes the future unless it is complete already; tells whether it did.</summary>
    bool tryComplete(A value);
  }

  public class Future<A> : Promise<A> {
    Option<A> _value;
    List<Act<A>> callbacks = new List<Act<A>>();

    Future() {}

    public Option<A> value => _value;
    public bool isCompleted => _value.isSome;

    public static Future<A> async(out Promise<A> promise) {
      var f = new Future<A>();
      promise = f;
      return f;
    }

    public static Future<A> async(Act<Promise<A>> body) {
      var f = async(out var promise);
      body(promise);
      return f;
    }

    public static Future<A> successful(A value) {
      var f = new Future<A>();
      f._value = F.some(value);
      return f;
    }

    /// <summary>Runs <paramref name="f"/> with the value: now if there is one, otherwise on completion.</summary>
    public void onComplete(Act<A> f) {
      if (_value.isSome) f(_value.get);
      else callbacks.Add(f);
    }

    public Future<B> map<B>(Fn<A, B> f) => Future<B>.async(p => onComplete(a => p.complete(f(a))));
    public Future<B> flatMap<B>(Fn<A, Future<B>> f) => Future<B>.async(p => onComplete(a => f(a).onComplete(p.complete)));

    void Promise<A>.complete(A value) {
      if (!((Promise<A>) this).tryComplete(value))
        throw new IllegalStateException($"Future already completed with {_value}, can't complete with {value}");
    }

    bool Promise<A>.tryComplete(A value) {
      if (_value.isSome) return false;
      _value = F.some(value);
      var toRun = callbacks;
      callbacks = null;
      foreach (var f in toRun) f(value);
      return true;
    }

    public override string ToString() => $"Future({_value})";
  }

  public static class Future {
    public static Future<A> successful<A>(A value) => Future<A>.successful(value);
    public static Future<A> a<A>(Act<Promise<A>> body) => Future<A>.async(body);

    /// <summary>Completes with whichever completes first.</summary>
    public static Future<A> firstOf<A>(Future<A> a, Future<A> b) =>
      Future<A>.async(p => {
        a.onComplete(v => p.tryComplete(v));
        b.onComplete(v => p.tryComplete(v));
      });

    /// <summary>Completes when the coroutine has run to its end.</summary>
    public static Future<Unit> fromCoroutine(IEnumerator coroutine) =>
      Future<Unit>.async(p => ASync.StartCoroutine(runThen(coroutine, () => p.complete(Unit.instance))));

    static IEnumerator runThen(IEnumerator coroutine, System.Action then) {
      yield return coroutine;
      then();
    }
  }

  public static class FutureExts {
    /// <summary>Never completes when the option is empty.</summary>
    public static Future<A> extract<A>(this Option<Future<A>> opt) =>
      opt.fold(() => Future<A>.async(out _), f => f);

    /// <summary>Never completes when the value is empty.</summary>
    public static Future<A> extract<A>(this Future<Option<A>> future) =>
      Future<A>.async(p => future.onComplete(opt => { foreach (var a in opt) p.complete(a); }));

    public static Future<A> toFuture<A>(this Option<A> opt) => opt.fold(() => Future<A>.async(out _), a => Future.successful(a));

    /// <summary>None until the future completes.</summary>
    public static IRxVal<Option<A>> toRxVal<A>(this Future<A> future) =>
      new RxVal<Option<A>>(future.value, set => future.onComplete(a => set(F.some(a))));

    /// <summary><paramref name="initial"/> until the future completes, then the value it brings.</summary>
    public static IRxVal<A> toRxVal<A>(this Future<IRxVal<A>> future, A initial) =>
      new RxVal<A>(initial, set => future.onComplete(rx => rx.subscribe(set)));
  }
}
