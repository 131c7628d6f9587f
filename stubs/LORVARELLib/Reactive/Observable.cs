// Stand-in for the maker's general library: observables, subjects and subscriptions.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface ISubscription {
    void unsubscribe();
    /// <summary>One subscription that ends both.</summary>
    ISubscription join(ISubscription other);
  }

  public class Subscription : ISubscription {
    readonly Action onUnsubscribe;
    public bool isSubscribed { get; private set; } = true;

    public Subscription(Action onUnsubscribe) { this.onUnsubscribe = onUnsubscribe; }

    public void unsubscribe() {
      if (!isSubscribed) return;
      isSubscribed = false;
      onUnsubscribe?.Invoke();
    }

    public ISubscription join(ISubscription other) => new Subscription(() => { unsubscribe(); other.unsubscribe(); });
  }

  public interface IObserver<A> {
    void push(A value);
  }

  public interface IObservable<A> {
    ISubscription subscribe(Act<A> onEvent);
    /// <summary>The handler also gets its own subscription, so it may end it.</summary>
    ISubscription subscribe(Act<A, ISubscription> onEvent);
    /// <summary>The events of both.</summary>
    IObservable<A> join(IObservable<A> other);
    IObservable<B> map<B>(Fn<A, B> f);
  }

  /// <summary>
  /// Pushes each event to its subscribers. Built from a source function, each subscriber is hooked
  /// to the source instead.
  /// </summary>
  public class Observable<A> : IObservable<A> {
    readonly Fn<Act<A>, ISubscription> source;
    readonly List<Act<A>> subscribers = new List<Act<A>>();

    protected Observable() {}
    public Observable(Fn<Act<A>, ISubscription> source) { this.source = source; }

    public virtual ISubscription subscribe(Act<A> onEvent) {
      if (source != null) return source(onEvent);
      subscribers.Add(onEvent);
      return new Subscription(() => subscribers.Remove(onEvent));
    }

    public ISubscription subscribe(Act<A, ISubscription> onEvent) {
      ISubscription inner = null;
      var outer = new Subscription(() => inner?.unsubscribe());
      inner = subscribe(a => { if (outer.isSubscribed) onEvent(a, outer); });
      if (!outer.isSubscribed) inner.unsubscribe();
      return outer;
    }

    public IObservable<A> join(IObservable<A> other) =>
      new Observable<A>(f => subscribe(f).join(other.subscribe(f)));

    public IObservable<B> map<B>(Fn<A, B> f) => new Observable<B>(g => subscribe(a => g(f(a))));

    protected void submit(A a) {
      foreach (var s in subscribers.ToArray())
        if (subscribers.Contains(s)) s(a);
    }
  }

  public class Subject<A> : Observable<A>, IObserver<A> {
    public void push(A value) => submit(value);
  }

  public static class Observable {
    /// <summary>An event on every frame while subscribed.</summary>
    public static readonly IObservable<Unit> everyFrame = new Observable<Unit>(f => {
      var sub = new Subscription(null);
      ASync.EveryFrame(() => {
        if (sub.isSubscribed) f(Unit.instance);
        return sub.isSubscribed;
      });
      return sub;
    });
  }

  public static class ObservableExts {
    public static IObservable<A> filter<A>(this IObservable<A> o, Fn<A, bool> predicate) =>
      new Observable<A>(g => o.subscribe(a => { if (predicate(a)) g(a); }));

    public static IObservable<Unit> joinDiscard<A, B>(this IObservable<A> o, IObservable<B> other) =>
      o.map(_ => Unit.instance).join(other.map(_ => Unit.instance));

    public static ISubscription subscribeForOneEvent<A>(this IObservable<A> o, Act<A> onEvent) =>
      o.subscribe((a, sub) => {
        sub.unsubscribe();
        onEvent(a);
      });
  }
}
