using System.Collections.Immutable;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.TLPLib.Components.DebugConsole {
  /// <summary>Gives the object a command works on, if there is one now.</summary>
  public delegate Option<A> HasObjFn<A>();

  /// <summary>Adds commands to one group of the debug console. Commands that return a value log it.</summary>
  public class DConsoleRegistrar {
    public readonly DConsole console;
    public readonly string group;

    public DConsoleRegistrar(DConsole console, string group) {
      this.console = console;
      this.group = group;
    }

    void add(string name, System.Action run) => console.add(new DConsole.Command(group, name, run));

    void report<A>(string name, A value) {
      if (Log.d.isInfo()) Log.d.info($"[{nameof(DConsole)}] {group}/{name}: {value}");
    }

    public void register(string name, System.Action run) => add(name, run);

    public void register<A>(string name, Fn<A> run) => add(name, () => report(name, run()));

    /// <summary>Runs only when objOpt gives an object.</summary>
    public void register<Obj>(string name, HasObjFn<Obj> objOpt, Act<Obj> run) =>
      add(name, () => {
        var obj = objOpt();
        if (obj.isSome) run(obj.__unsafeGetValue);
        else report(name, $"no {typeof(Obj).Name}");
      });

    public void register<Obj, A>(string name, HasObjFn<Obj> objOpt, Fn<Obj, A> run) =>
      add(name, () => {
        var obj = objOpt();
        if (obj.isSome) report(name, run(obj.__unsafeGetValue));
        else report(name, $"no {typeof(Obj).Name}");
      });

    public void registerToggle(string name, IRxRef<bool> rx) =>
      registerToggle(name, () => rx.value, v => rx.value = v);

    public void registerToggle(string name, Fn<bool> getter, Act<bool> setter) {
      add($"{name}: current", () => report(name, getter()));
      add($"{name}: toggle", () => {
        setter(!getter());
        report(name, getter());
      });
    }

    /// <summary>Runs only after being invoked count times in a row.</summary>
    public void registerCountdown(string name, uint count, System.Action run) {
      var left = count;
      add(name, () => {
        if (left > 1) {
          left--;
          report(name, $"{left} more times");
        }
        else {
          left = count;
          run();
        }
      });
    }

    /// <summary>
    /// Shows the value, clears it, and sets it to defaultValue or one of the quick values.
    /// numeric is the value type's arithmetic (the quick values are fixed, so it is not needed).
    /// </summary>
    public void registerNumericOpt<A, Numeric>(
      string name, IRxRef<Option<A>> rx, A defaultValue, Numeric numeric, ImmutableList<A> quickSetValues
    ) {
      add($"{name}: current", () => report(name, rx.value));
      add($"{name}: clear", () => rx.value = Option<A>.None);
      add($"{name}: = {defaultValue}", () => rx.value = F.some(defaultValue));
      foreach (var value in quickSetValues) {
        var v = value;
        add($"{name}: = {v}", () => rx.value = F.some(v));
      }
    }
  }
}
