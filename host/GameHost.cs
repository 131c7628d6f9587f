using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Code;
using Assets.Code.Screens.Dialog;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Screen = Assets.Code.Screens.Screen;

namespace Host {
  /// Does the engine's part: starts a flavor from its Loader scene, steps frames, runs typed commands
  /// and tells what a player would see.
  public class GameHost {
    /// Game time stepped after each command, so that transitions and loads settle.
    public const float settleSeconds = 1;
    /// The longest the loading screen may take.
    const float maxLoadSeconds = 120;

    public readonly GameFlavor flavor;
    readonly bool editor;

    public GameHost(string flavor, bool editor = false) {
      this.flavor = Enum.Parse<GameFlavor>(flavor, true);
      this.editor = editor;
    }

    /// Loads the Loader scene and steps frames until the loader is done, telling each stage's text and progress.
    public string start() {
      EngineHost.reset();
      DConsole.instance.reset();
      consoleOpen = false;
      FKRsGeneratedBuildInfo.flavor = flavor;
      EngineHost.isEditor = editor;
      Scenes.register(flavor);
      SceneManager.LoadScene(SRScenes.Loader.name);
      var log = new StringBuilder();
      var shown = "";
      // From the first frame, which loads the Loader scene.
      for (var t = 0f; t < maxLoadSeconds && (t == 0 || SceneManager.GetSceneByName(SRScenes.Loader.name).isLoaded); t += EngineHost.frameTime) {
        EngineHost.step();
        var loader = UnityEngine.Object.FindObjectOfType<Slider>();
        var status = UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(x => x.name == "status");
        if (loader == null || status == null) continue;
        var now = $"loading: {status.text} ({Mathf.RoundToInt(loader.value * 100)}%)";
        if (now != shown) log.AppendLine(shown = now);
      }
      EngineHost.stepSeconds(settleSeconds);
      return log + view();
    }

    /// Runs one typed command and returns what the player sees after it.
    public string run(string line) {
      var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
      var arg = words.Length > 1 ? words[1].Trim() : "";
      switch (words.FirstOrDefault()) {
        case "screen": return view();
        case "click":
          var target = find(arg);
          if (target == null) return $"nothing to click named '{arg}'\n" + view();
          EngineHost.queueClick(target);
          break;
        case "hold":
          // A button held down for some seconds, as the play UI's go and back buttons are.
          var held = arg.Split(' ');
          var button = live().FirstOrDefault(go => go.name == held[0] && holdable(go));
          if (button == null) return $"nothing to hold named '{held[0]}'\n" + view();
          EngineHost.queuePointerDown(button);
          EngineHost.stepSeconds(held.Length > 1 ? float.Parse(held[1], CultureInfo.InvariantCulture) : settleSeconds);
          EngineHost.queuePointerUp(button);
          break;
        case "tilt":
          EngineHost.acceleration = new Vector3(float.Parse(arg, CultureInfo.InvariantCulture), 0, 0);
          break;
        case "key":
          if (!Enum.TryParse<KeyCode>(arg, true, out var key)) return $"no key '{arg}'";
          EngineHost.queueKey(key);
          break;
        case "wait":
          EngineHost.stepSeconds(float.Parse(arg, CultureInfo.InvariantCulture));
          return view();
        case "trigger":
        case "collide":
          var car = UnityEngine.Object.FindObjectOfType<BaseCar>();
          var other = live().FirstOrDefault(go => go.name == arg);
          if (car == null || other == null) return $"no car or no object named '{arg}'";
          if (words[0] == "collide") {
            // A solid object: the car's body and its wheels hit it.
            foreach (var part in car.wheels.Select(w => w.gameObject).Prepend(car.body.gameObject)) EngineHost.collide(part, other);
            break;
          }
          EngineHost.trigger(car.gameObject, other);
          // The car passes through: it leaves the trigger once the command's time has run.
          EngineHost.stepSeconds(settleSeconds);
          EngineHost.trigger(car.gameObject, other, exit: true);
          return view();
        case "type":
          // Text typed into the input field that shows, an open dialog's first.
          var field = live().Select(go => go.GetComponent<InputField>()).Where(f => f != null && f.isActiveAndEnabled)
            .OrderBy(f => f.GetComponentInParent<DialogBinding>() == null).FirstOrDefault();
          if (field == null) return "nothing to type into\n" + view();
          field.text = arg;
          break;
        case "console":
          return console(arg);
        default:
          return "commands: screen, click <name>, hold <name> [<seconds>], tilt <x>, key <KeyCode>, wait <seconds>, trigger <object>, collide <object>, type <text>, console [<group> <command>], quit";
      }
      EngineHost.stepSeconds(settleSeconds);
      return view();
    }

    /// The debug console stays open from the first `console` command, keeping what its commands made.
    bool consoleOpen;

    string console(string arg) {
      var dc = DConsole.instance;
      if (!consoleOpen) dc.show();
      consoleOpen = true;
      if (arg.Length == 0)
        return string.Join("\n", dc.groups.Select(g => $"{g}: {string.Join(" | ", dc.commandsOf(g))}"));
      var group = dc.groups.FirstOrDefault(g => arg.StartsWith(g + " "));
      if (group == null) return $"no console group in '{arg}'";
      var result = dc.run(group, arg.Substring(group.Length + 1));
      EngineHost.stepSeconds(settleSeconds);
      return result.fold("no such command", r => "console: " + r) + "\n" + view();
    }

    /// Every active object of the loaded scenes.
    public static IEnumerable<GameObject> live() =>
      Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt)
        .Append(EngineHost.dontDestroyOnLoadScene)
        .SelectMany(s => s.GetRootGameObjects())
        .SelectMany(r => r.GetComponentsInChildren<Transform>())
        .Select(t => t.gameObject);

    static bool clickable(GameObject go) =>
      go.GetComponents<IPointerClickHandler>().Any(h => h is Behaviour b && b.isActiveAndEnabled && !(h is Selectable s && !s.interactable));

    static bool holdable(GameObject go) =>
      go.GetComponents<IPointerDownHandler>().Any(h => h is Behaviour b && b.isActiveAndEnabled);

    static string label(GameObject go) =>
      string.Join(" ", go.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => !string.IsNullOrWhiteSpace(t)));

    /// The topmost open dialog with something to click (the game's modal ones have buttons; its floating
    /// windows none), the last opened and drawn last: it covers what is beneath it.
    static DialogBinding topDialog(IEnumerable<GameObject> clickables) => clickables.Select(owner).OfType<DialogBinding>().LastOrDefault();

    /// What can be clicked under that name, or under that label; with a dialog open, only in the topmost one.
    public static GameObject find(string name) {
      var all = live().Where(clickable).ToList();
      var top = topDialog(all);
      var set = top == null ? all : all.Where(go => owner(go) == top).ToList();
      foreach (var match in new Func<GameObject, bool>[] { go => go.name == name, go => label(go) == name }) {
        var found = set.FirstOrDefault(match);
        if (found != null) return found;
      }
      return null;
    }

    /// The active screens and dialogs, their texts and the names of what can be clicked in them.
    public static string view() {
      var sb = new StringBuilder();
      var groups = live().GroupBy(go => owner(go)).ToList();
      // What an open dialog covers can't be clicked.
      var top = topDialog(live().Where(clickable));
      foreach (var g in groups.OrderBy(g => g.Key == null ? 2 : g.Key is DialogBinding ? 1 : 0)) {
        // What was typed shows as the input field's text.
        var texts = g.SelectMany(go => go.GetComponents<Text>()).Where(t => t.isActiveAndEnabled).Select(t => t.text)
          .Concat(g.SelectMany(go => go.GetComponents<InputField>()).Where(f => f.isActiveAndEnabled).Select(f => f.text))
          .Where(t => !string.IsNullOrWhiteSpace(t)).ToList();
        var clicks = g.Where(go => clickable(go) && (top == null || g.Key == top)).Select(go => go.name).ToList();
        if (g.Key == null && texts.Count == 0 && clicks.Count == 0 && !g.Any(holdable)) continue;
        sb.AppendLine(g.Key == null ? "other:" : (g.Key is DialogBinding ? "dialog: " : "screen: ") + g.Key.name);
        if (texts.Count > 0) sb.AppendLine("  texts: " + string.Join(" | ", texts.Select(t => t.Replace("\n", " "))));
        if (clicks.Count > 0) sb.AppendLine("  click: " + string.Join(", ", clicks));
        var holds = g.Where(holdable).Select(go => go.name).ToList();
        if (holds.Count > 0) sb.AppendLine("  hold: " + string.Join(", ", holds));
      }
      // Where the car is, as the play screen's camera would follow it.
      var car = UnityEngine.Object.FindObjectOfType<BaseCar>();
      if (car != null) {
        var p = car.body.transform.position;
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "car: x={0:0.0} y={1:0.0} angle={2:0} speed={3:0.0}",
          p.x, p.y, car.body.rotation, car.body.velocity.magnitude));
      }
      // A level object's camera shake (CameraShake) that still lasts.
      foreach (var play in Assets.Code.Screens.PlayScreen.instance)
        if (play.customShakeSeconds > 0) sb.AppendLine("camera: shaking");
      // What the car can meet, and the sounds that play.
      var level = UnityEngine.Object.FindObjectOfType<Level>();
      if (level != null) sb.AppendLine("level: " + string.Join(", ", level.GetComponentsInChildren<Collider2D>().Select(c => c.name)));
      var sounds = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip != null).Select(a => a.clip.name).ToList();
      if (sounds.Count > 0) sb.AppendLine("sounds: " + string.Join(", ", sounds));
      return sb.ToString().TrimEnd();
    }

    /// The nearest dialog or screen above the object.
    static Component owner(GameObject go) {
      for (var t = go.transform; t != null; t = t.parent) {
        var c = (Component) t.GetComponent<DialogBinding>() ?? t.GetComponent<Screen>();
        if (c != null) return c;
      }
      return null;
    }
  }
}
