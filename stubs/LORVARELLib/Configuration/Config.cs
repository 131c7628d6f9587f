// Stand-in for the maker's general library: configuration read from a parsed JSON document.
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Configuration {
  /// <summary>A JSON object. The get* members throw ConfigException when the key is missing or of another type.</summary>
  public interface IConfig {
    /// <summary>The string at <paramref name="key"/>, if the object has one there.</summary>
    Option<string> optString(string key);
    string getString(string key);
    int getInt(string key);
    float getFloat(string key);
    bool getBool(string key);
    ImmutableList<string> getStringList(string key);
    ImmutableList<int> getIntList(string key);
    /// <summary>The object at <paramref name="key"/>, read by <paramref name="parser"/>.</summary>
    A get<A>(string key, Fn<IConfig, A> parser);
  }

  public class ConfigException : System.Exception {
    public ConfigException(string message) : base(message) {}
  }

  /// <summary>An IConfig over an object of a JSON document.</summary>
  public class Config : IConfig {
    readonly JsonElement root;
    readonly string path;

    public Config(JsonElement root, string path = "") {
      this.root = root;
      this.path = path;
    }

    /// <summary>Parses the JSON text; throws JsonException when it is not valid JSON.</summary>
    public static Config parse(string json) {
      using (var doc = JsonDocument.Parse(json)) return new Config(doc.RootElement.Clone());
    }

    JsonElement at(string key, JsonValueKind kind) =>
      root.ValueKind == JsonValueKind.Object && root.TryGetProperty(key, out var v) && v.ValueKind == kind
        ? v : throw new ConfigException($"Config: no {kind} at '{path}{key}'");

    bool isBool(string key) =>
      root.ValueKind == JsonValueKind.Object && root.TryGetProperty(key, out var v)
      && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False);

    public Option<string> optString(string key) =>
      root.ValueKind == JsonValueKind.Object && root.TryGetProperty(key, out var v) && v.ValueKind == JsonValueKind.String
        ? F.some(v.GetString())
        : Option<string>.None;

    public string getString(string key) => at(key, JsonValueKind.String).GetString();
    public int getInt(string key) => at(key, JsonValueKind.Number).GetInt32();
    public float getFloat(string key) => at(key, JsonValueKind.Number).GetSingle();
    public bool getBool(string key) =>
      isBool(key) ? root.GetProperty(key).GetBoolean() : throw new ConfigException($"Config: no boolean at '{path}{key}'");

    public ImmutableList<string> getStringList(string key) =>
      at(key, JsonValueKind.Array).EnumerateArray().Select(e => e.ValueKind == JsonValueKind.String
        ? e.GetString() : throw new ConfigException($"Config: '{path}{key}' holds a non-string")).ToImmutableList();

    public ImmutableList<int> getIntList(string key) =>
      at(key, JsonValueKind.Array).EnumerateArray().Select(e => e.ValueKind == JsonValueKind.Number
        ? e.GetInt32() : throw new ConfigException($"Config: '{path}{key}' holds a non-number")).ToImmutableList();

    public A get<A>(string key, Fn<IConfig, A> parser) => parser(new Config(at(key, JsonValueKind.Object), path + key + "."));
  }
}
