// Stand-in for the Unity engine's WWW and WWWForm: real HTTP, done at the start of the frame after its answer.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
  /// One HTTP call; EngineHost.step waits for it up to a frame's time and marks it done at the start of a frame once answered.
  internal class WebCall {
    static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
    internal readonly Task task;
    internal bool done;
    internal string error;
    internal string text = "";

    internal WebCall(string url, WWWForm form) {
      task = run(url, form);
      EngineHost.webCalls.Add(this);
    }

    async Task run(string url, WWWForm form) {
      try {
        using var response = form == null
          ? await client.GetAsync(url).ConfigureAwait(false)
          : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
        text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        if (!response.IsSuccessStatusCode) error = $"{(int) response.StatusCode} {response.ReasonPhrase}";
      }
      catch (Exception e) { error = e.Message; }
    }
  }

  public class WWWForm {
    internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
  }

  public class WWW {
    readonly WebCall call;
    public readonly string url;
    public WWW(string url) : this(url, null) { }
    public WWW(string url, WWWForm form) { this.url = url; call = new WebCall(url, form); }

    public bool isDone => call.done;
    public string text => call.done ? call.text : "";
    public string error => call.done ? call.error : null;
  }
}
