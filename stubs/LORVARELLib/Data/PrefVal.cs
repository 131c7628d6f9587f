// Stand-in for the maker's general library: values kept in the engine's PlayerPrefs.
using System;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A stored value: read once, written back on each set.</summary>
  public class PrefVal<A> {
    A _value;
    readonly Act<A> write;

    public PrefVal(A initial, Act<A> write) {
      _value = initial;
      this.write = write;
    }

    public A value {
      get => _value;
      set {
        _value = value;
        write(value);
      }
    }

    /// <summary>A reactive reference whose changes are stored.</summary>
    public RxRef<A> toRxRef() {
      var rx = RxRef.a(value);
      rx.subscribe(a => value = a);
      return rx;
    }

    public override string ToString() => $"PrefVal({_value})";
  }

  public static class PrefVal {
    public static readonly PrefValStorage player = new PrefValStorage();
  }

  /// <summary>Makes stored values of each type; each write is saved at once unless told otherwise.</summary>
  public class PrefValStorage {
    static PrefVal<A> create<A>(string key, A value, Act<string, A> set, bool saveOnEveryWrite) =>
      new PrefVal<A>(value, a => {
        set(key, a);
        if (saveOnEveryWrite) PlayerPrefs.Save();
      });

    public PrefVal<bool> boolean(string key, bool defaultValue, bool saveOnEveryWrite = true) =>
      create(key, PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0, (k, a) => PlayerPrefs.SetInt(k, a ? 1 : 0), saveOnEveryWrite);

    public PrefVal<int> integer(string key, int defaultValue, bool saveOnEveryWrite = true) =>
      create(key, PlayerPrefs.GetInt(key, defaultValue), PlayerPrefs.SetInt, saveOnEveryWrite);

    public PrefVal<DateTime> dateTime(string key, DateTime defaultValue, bool saveOnEveryWrite = true) =>
      create(
        key,
        PlayerPrefs.HasKey(key) ? DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key))) : defaultValue,
        (k, a) => PlayerPrefs.SetString(k, a.ToBinary().ToString()), saveOnEveryWrite
      );

    public PrefVal<Duration> duration(string key, Duration defaultValue, bool saveOnEveryWrite = true) =>
      create(key, new Duration(PlayerPrefs.GetInt(key, defaultValue.millis)), (k, a) => PlayerPrefs.SetInt(k, a.millis), saveOnEveryWrite);
  }
}
