using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace com.beltelor.TLPLib.Components.DebugConsole {
  /// <summary>
  /// The developers' debug console: a list of named commands in groups. Its commands are rebuilt
  /// each time it is shown: every <see cref="onShow"/> handler registers its own through a
  /// <see cref="DConsoleRegistrar"/>. It opens after a secret sequence of taps (see
  /// <see cref="registerDebugSequence"/>).
  /// </summary>
  public class DConsole {
    public static readonly DConsole instance = new DConsole();
    /// <summary>Both values, for registering one command per value.</summary>
    public static readonly ImmutableArray<bool> bools = ImmutableArray.Create(true, false);

    public delegate void OnShow(DConsole dc);
    public event OnShow onShow;

    public struct Command {
      public readonly string group, name;
      public readonly System.Action run;

      public Command(string group, string name, System.Action run) {
        this.group = group;
        this.name = name;
        this.run = run;
      }

      public override string ToString() => $"{group}/{name}";
    }

    readonly List<Command> _commands = new List<Command>();
    public IReadOnlyList<Command> commands => _commands;
    public bool isShown { get; private set; }

    DConsole() { }

    public DConsoleRegistrar registrarFor(string group) => new DConsoleRegistrar(this, group);

    internal void add(Command command) => _commands.Add(command);

    /// <summary>Rebuilds the commands from the onShow handlers.</summary>
    public void show() {
      _commands.Clear();
      isShown = true;
      onShow?.Invoke(this);
    }

    public void hide() {
      isShown = false;
      _commands.Clear();
    }

    /// <summary>One command per value that adds it to the set or takes it out.</summary>
    public void registerHashSet<A>(string name, IRxRef<ImmutableHashSet<A>> set, IEnumerable<A> all) {
      var r = registrarFor(name);
      r.register("current", () => string.Join(", ", set.value));
      r.register("clear", () => { set.value = ImmutableHashSet<A>.Empty; });
      foreach (var a in all) {
        var value = a;
        r.register($"toggle {value}", () => {
          set.value = set.value.Contains(value) ? set.value.Remove(value) : set.value.Add(value);
          return set.value.Contains(value);
        });
      }
    }

    /// <summary>Screen split into width x height areas; taps on the areas in this order open the console.</summary>
    public class DebugSequenceMouseData {
      public readonly int width, height;
      public readonly ImmutableList<int> sequence;

      public DebugSequenceMouseData(int width, int height, ImmutableList<int> sequence) {
        this.width = width;
        this.height = height;
        this.sequence = sequence;
      }

      /// <summary>Areas are numbered row by row from the bottom left.</summary>
      public int areaOf(Vector2 position) {
        var x = Mathf.Clamp((int) (position.x / Mathf.Max(1, Screen.width) * width), 0, width - 1);
        var y = Mathf.Clamp((int) (position.y / Mathf.Max(1, Screen.height) * height), 0, height - 1);
        return y * width + x;
      }
    }

    /// <summary>Emits (and shows the console) each time the sequence is tapped.</summary>
    public static IObservable<Unit> registerDebugSequence(IDisposableTracker tracker, DebugSequenceMouseData data) {
      var subject = new Subject<Unit>();
      var go = new GameObject(nameof(DConsole) + " sequence listener");
      Object.DontDestroyOnLoad(go);
      var listener = go.AddComponent<DConsoleSequenceListener>();
      listener.init(data, () => {
        instance.show();
        subject.push(F.unit);
      });
      tracker.track(new Subscription(() => { if (go) Object.Destroy(go); }));
      return subject;
    }
  }

  /// <summary>Watches taps for <see cref="DConsole.registerDebugSequence"/>.</summary>
  public class DConsoleSequenceListener : MonoBehaviour {
    DConsole.DebugSequenceMouseData data;
    System.Action onSequence;
    readonly List<int> taps = new List<int>();

    public void init(DConsole.DebugSequenceMouseData data, System.Action onSequence) {
      this.data = data;
      this.onSequence = onSequence;
    }

    public void Update() {
      if (data == null || !Input.GetMouseButtonDown(0)) return;
      taps.Add(data.areaOf(Input.mousePosition));
      var n = data.sequence.Count;
      if (taps.Count > n) taps.RemoveAt(0);
      if (taps.Count == n && taps.SequenceEqual(data.sequence)) {
        taps.Clear();
        onSequence();
      }
    }
  }
}
