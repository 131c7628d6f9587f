using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Game.Tests {
  /// The config server on a free loopback port, named by GAME_CONFIG_URL while it runs: serves
  /// stubs/config-server with a test's changes (the feedback form posts back to it) and keeps what is posted.
  public class ConfigServer : IDisposable {
    static readonly string folder = Path.Combine(repo(AppContext.BaseDirectory), "stubs", "config-server");
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, JsonNode> files;
    readonly string oldUrl = Environment.GetEnvironmentVariable("GAME_CONFIG_URL");
    public readonly List<string> posted = new List<string>();
    /// Bodies served as they are, before the documents (a null one is not found).
    public readonly Dictionary<string, string> raw = new Dictionary<string, string>();

    static string repo(string dir) => Directory.Exists(Path.Combine(dir, "stubs")) ? dir : repo(Path.GetDirectoryName(dir));

    public ConfigServer() {
      var url = pointAtFreePort();
      files = Directory.GetFiles(folder, "*.json").ToDictionary(Path.GetFileName, f => JsonNode.Parse(File.ReadAllText(f)));
      files["lorvarel.json"]["rate-us-form-url"] = url + "rate-us-form";
      listener.Prefixes.Add(url);
      listener.Start();
      Task.Run(serve);
    }

    /// Sets GAME_CONFIG_URL to a loopback port where nothing listens; returns that URL.
    public static string pointAtFreePort() {
      silent().Stop();
      return Environment.GetEnvironmentVariable("GAME_CONFIG_URL");
    }

    /// Sets GAME_CONFIG_URL to a loopback port that accepts and never answers, until stopped.
    public static TcpListener silent() {
      var listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      Environment.SetEnvironmentVariable("GAME_CONFIG_URL", $"http://127.0.0.1:{((IPEndPoint) listener.LocalEndpoint).Port}/");
      return listener;
    }

    /// Before any test: no config server but a test's own, whatever this machine serves at the default URL.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void noServerByDefault() => pointAtFreePort();

    public JsonNode this[string file] => files[file];

    async Task serve() {
      while (true) {
        HttpListenerContext c;
        try { c = await listener.GetContextAsync(); } catch (Exception) { return; }
        var file = c.Request.Url.AbsolutePath.TrimStart('/');
        if (c.Request.HttpMethod == "POST")
          lock (posted) posted.Add(WebUtility.UrlDecode(new StreamReader(c.Request.InputStream).ReadToEnd()));
        else if (raw.TryGetValue(file, out var body) && body != null)
          c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
        else if (!raw.ContainsKey(file) && files.TryGetValue(file, out var json))
          c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(json.ToJsonString()));
        else c.Response.StatusCode = 404;
        c.Response.Close();
      }
    }

    public void Dispose() {
      Environment.SetEnvironmentVariable("GAME_CONFIG_URL", oldUrl);
      listener.Stop();
    }
  }
}
