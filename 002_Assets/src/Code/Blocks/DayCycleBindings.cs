/*
 * Holds the serialized timing and spawner settings for DayCycle and exposes them read-only. The
 * durations are the seconds DayCycle waits in each state. FormerlySerializedAs keeps values that
 * were saved under the old unprefixed field names.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks {
  [Serializable]
  public class DayCycleBindings {
    [SerializeField, FormerlySerializedAs("dayDuration")] float _dayDuration;
    [SerializeField, FormerlySerializedAs("nightDuration")] float _nightDuration;
    [SerializeField, FormerlySerializedAs("transitionDuration")] float _transitionDuration;
    [SerializeField, FormerlySerializedAs("creatureSpawners"), NotNull] CreatureSpawner[] _creatureSpawners;

    public float dayDuration => _dayDuration;
    public float nightDuration => _nightDuration;
    public float transitionDuration => _transitionDuration;
    public CreatureSpawner[] creatureSpawners => _creatureSpawners;
  }
}
