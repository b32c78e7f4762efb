/*
 * Keeps the number of attached InControl devices as a reactive value, re-read from
 * InputManager.Devices.Count on attach, detach and active-device changes, and derives whether any
 * device is connected.
 */
using System;
using com.beltelor.TLPLib.Reactive;
using InControl;

namespace com.beltelor.ObroVia.Components.Controller {
  public static class ControllerIsConnected {
    private static readonly IRxRef<int> _devicesCount =
      RxRef.a(InputManager.Devices.Count);
    public static IRxVal<int> devicesCount { get { return _devicesCount; } } 
    public static readonly IRxVal<bool> isConnected =
      _devicesCount.map(a => a > 0);

    /// <summary>
    /// Each handler re-reads the full device count instead of adding or subtracting one.
    /// </summary>
    static ControllerIsConnected() {
      InputManager.OnDeviceAttached += _ => _devicesCount.value = InputManager.Devices.Count;
      InputManager.OnDeviceDetached += _ => _devicesCount.value = InputManager.Devices.Count;
      InputManager.OnActiveDeviceChanged += _ => _devicesCount.value = InputManager.Devices.Count;
    }
  }
}
