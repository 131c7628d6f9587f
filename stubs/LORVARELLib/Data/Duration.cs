// Stand-in for the maker's general library: a length of time in milliseconds.
namespace com.beltelor.LORVARELLib.Data {
  public struct Duration {
    public readonly int millis;

    public Duration(int millis) { this.millis = millis; }

    public static Duration fromSeconds(float seconds) => new Duration((int) (seconds * 1000));

    public float seconds => millis / 1000f;

    public static Duration operator +(Duration a, Duration b) => new Duration(a.millis + b.millis);
    public static bool operator <(Duration a, Duration b) => a.millis < b.millis;
    public static bool operator >(Duration a, Duration b) => a.millis > b.millis;

    public override string ToString() => $"{millis}ms";
  }

  public static class DurationExts {
    public static Duration seconds(this int seconds) => new Duration(seconds * 1000);
  }
}
