/*
 * Marks where an event starts, exposes its start position, and has a triggered flag that
 * setTriggered sets once and nothing here clears.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.BenTen {
  public class BenTenEventStart : MonoBehaviour {
    [NotNull] [SerializeField] private Transform _eventStartPosition;
    public bool triggered { get; private set; }

    public void setTriggered() {
      triggered = true;
    }

    public Transform eventStartPosition => _eventStartPosition;
  }
}
