// Stand-in for the maker's general library: the debug console. Its onShow handlers register commands in groups; the host lists and runs them.
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Components.DebugConsole {
  public class DConsole {
    public static readonly DConsole instance = new DConsole();

    /// <summary>Both values, for registering a command per value.</summary>
    public static readonly IEnumerable<bool> bools = new[] { true, false };

    /// <summary>Raised on each show; handlers register the commands afresh.</summary>
    public event Act<DConsole> onShow;

    // group -> command name -> what it does, giving the text to show
    readonly Dictionary<string, Dictionary<string, Fn<string>>> commands =
      new Dictionary<string, Dictionary<string, Fn<string>>>();

    public DConsoleRegistrar registrarFor(string group) => new DConsoleRegistrar(this, group);

    internal void add(string group, string name, Fn<string> run) {
      if (!commands.TryGetValue(group, out var cmds)) commands[group] = cmds = new Dictionary<string, Fn<string>>();
      cmds[name] = run;
    }

    // Host-facing API.

    /// <summary>Opens the console: drops the commands and lets every onShow handler register them again.</summary>
    public void show() {
      commands.Clear();
      onShow?.Invoke(this);
    }

    /// <summary>Drops every onShow handler and command, for a fresh start of the game in the same process.</summary>
    public void reset() {
      onShow = null;
      commands.Clear();
    }

    /// <summary>The groups, in registration order.</summary>
    public IEnumerable<string> groups => commands.Keys;

    /// <summary>The commands of a group, in registration order (none for an unknown group).</summary>
    public IEnumerable<string> commandsOf(string group) =>
      commands.TryGetValue(group, out var cmds) ? cmds.Keys : Enumerable.Empty<string>();

    /// <summary>Runs a command and gives its text (a value, or "done"); None when there is no such command.</summary>
    public Option<string> run(string group, string command) {
      if (!commands.TryGetValue(group, out var cmds) || !cmds.TryGetValue(command, out var f)) return Option<string>.None;
      var result = f();
      UnityEngine.Debug.Log($"[DConsole] {group} / {command}: {result}");
      return F.some(result);
    }
  }

  /// <summary>Registers the commands of one group.</summary>
  public class DConsoleRegistrar {
    readonly DConsole console;
    readonly string group;

    public DConsoleRegistrar(DConsole console, string group) {
      this.console = console;
      this.group = group;
    }

    public void register(string name, Action run) => console.add(group, name, () => {
      run();
      return "done";
    });

    /// <summary>The command shows what <paramref name="run"/> gives.</summary>
    public void register<A>(string name, Fn<A> run) => console.add(group, name, () => run()?.ToString() ?? "null");

    /// <summary>The command runs <paramref name="run"/> on the object, if there is one now.</summary>
    public void register<O>(string name, HasObjFn<O> obj, Act<O> run) => console.add(group, name, () => {
      var o = obj.get();
      foreach (var a in o) run(a);
      return o.isSome ? "done" : "no object";
    });

    /// <summary>The command shows what <paramref name="run"/> gives on the object, if there is one now.</summary>
    public void register<O, A>(string name, HasObjFn<O> obj, Fn<O, A> run) =>
      console.add(group, name, () => obj.get().fold("no object", o => run(o)?.ToString() ?? "null"));

    /// <summary>The command flips the value and shows it.</summary>
    public void registerToggle(string name, PrefVal<bool> pref) => register(name, () => pref.value = !pref.value);
  }

  /// <summary>Gives the object that a console command works on, when there is one.</summary>
  public class HasObjFn<O> {
    public readonly Fn<Option<O>> get;
    public HasObjFn(Fn<Option<O>> get) { this.get = get; }
  }
}
