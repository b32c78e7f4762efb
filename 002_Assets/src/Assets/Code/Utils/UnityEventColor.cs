/*
 * Exposes an inspector-wired event that, whenever run is called, fires with the configured color,
 * white by default.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Code.Utils {
  public class UnityEventColor : MonoBehaviour {
    public UEColor onRun;
    public Color color = Color.white;

    [Serializable]
    public class UEColor : UnityEvent<Color> { }

    public void run() {
      onRun.Invoke(color);
    }
  }
}
