using System.Collections.Immutable;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;
using InControl;
using JetBrains.Annotations;

namespace com.beltelor.ObroVia.Components.Controller {
  /// <summary>The game controller's buttons and sticks, as the game names them.</summary>
  public static class InputController {
    public class PlayerActions : PlayerActionSet {
      public readonly PlayerAction a, b, x, y, zeroKey, left, right, up, down;
      public readonly PlayerOneAxisAction horizontal, vertical;

      public PlayerActions() {
        a = CreatePlayerAction("A");
        b = CreatePlayerAction("B");
        x = CreatePlayerAction("X");
        y = CreatePlayerAction("Y");
        zeroKey = CreatePlayerAction("Zero key");
        left = CreatePlayerAction("Left");
        right = CreatePlayerAction("Right");
        up = CreatePlayerAction("Up");
        down = CreatePlayerAction("Down");
        horizontal = CreateOneAxisPlayerAction(left, right);
        vertical = CreateOneAxisPlayerAction(down, up);

        a.AddDefaultBinding(InputControlType.Action1);
        b.AddDefaultBinding(InputControlType.Action2);
        x.AddDefaultBinding(InputControlType.Action3);
        y.AddDefaultBinding(InputControlType.Action4);
        zeroKey.AddDefaultBinding(Key.Key0);
        left.AddDefaultBinding(InputControlType.LeftStickLeft);
        right.AddDefaultBinding(InputControlType.LeftStickRight);
        up.AddDefaultBinding(InputControlType.LeftStickUp);
        down.AddDefaultBinding(InputControlType.LeftStickDown);
      }
    }

    public static readonly PlayerActions playerActions = new PlayerActions();

    /// <summary>The sideways directions a controller scrolls by.</summary>
    public enum Trigger : byte { Left, Right }

    public static readonly ImmutableArray<Trigger> triggersList = ImmutableArray.Create(Trigger.Left, Trigger.Right);

    static PlayerAction action(PlayerActions actions, Trigger trigger) =>
      trigger == Trigger.Left ? actions.left : actions.right;

    /// <summary>
    /// Emits a trigger each frame its action is held (whileHeld) or the frame it is pressed.
    /// Actions are read from the given set, the shared playerActions when it is null.
    /// </summary>
    public static IObservable<Trigger> track(
      ImmutableArray<Trigger> triggers, [CanBeNull] PlayerActions actions, bool whileHeld
    ) {
      var set = actions ?? playerActions;
      return new Observable<Trigger>(obs => Observable.everyFrame.subscribe(NoOpDisposableTracker.instance, _ => {
        foreach (var trigger in triggers) {
          var a = action(set, trigger);
          if (whileHeld ? a.IsPressed : a.WasPressed) obs.push(trigger);
        }
      }));
    }
  }
}
