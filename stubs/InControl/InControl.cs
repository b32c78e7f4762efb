// Stand-in for InControl (game controller input): the device list with its events, and player
// actions with their default bindings. No controller is attached to the stand-in, so the list stays empty and no action is
// ever pressed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl {
  public class InputDevice { }

  // The controls of a controller that an action can be bound to.
  public enum InputControlType { LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, Action1, Action2, Action3, Action4 }

  // Keyboard keys that an action can be bound to.
  public enum Key { Key0 }

  public static class InputManager {
    static readonly List<InputDevice> devices = new List<InputDevice>();

    public static ReadOnlyCollection<InputDevice> Devices { get; } = devices.AsReadOnly();

    public static event Action<InputDevice> OnDeviceAttached;
    public static event Action<InputDevice> OnDeviceDetached;
    public static event Action<InputDevice> OnActiveDeviceChanged;
  }

  // A button-like action: pressed now, and pressed or released since the previous frame. With no
  // controller attached its value stays 0.
  public class PlayerAction {
    public string Name { get; }

    readonly List<InputControlType> defaultControlBindings = new List<InputControlType>();
    readonly List<Key[]> defaultKeyBindings = new List<Key[]>();

    public PlayerAction(string name, PlayerActionSet owner) { Name = name; }

    public void AddDefaultBinding(InputControlType control) => defaultControlBindings.Add(control);
    // The keys pressed together.
    public void AddDefaultBinding(params Key[] keys) => defaultKeyBindings.Add(keys);

    public float Value => 0;
    public bool IsPressed => Value != 0;
    public bool WasPressed => false;
    public bool WasReleased => false;

    public static implicit operator bool(PlayerAction action) => action != null && action.IsPressed;
  }

  // An axis made of a negative and a positive action, from -1 to 1.
  public class PlayerOneAxisAction {
    readonly PlayerAction negative, positive;

    internal PlayerOneAxisAction(PlayerAction negative, PlayerAction positive) {
      this.negative = negative;
      this.positive = positive;
    }

    public float Value => positive.Value - negative.Value;
  }

  public abstract class PlayerActionSet {
    protected PlayerAction CreatePlayerAction(string name) => new PlayerAction(name, this);

    protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction) =>
      new PlayerOneAxisAction(negativeAction, positiveAction);
  }
}
