using InControl;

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
  }
}
