/*
 * When its event fires, calls stop on the referenced ContinuousSoundPlayer and changes nothing
 * else.
 */
using Assets.modules.code_events.Events;
using Assets.modules.module_sounds;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events_fkr.events {
  [AddComponentMenu("")]
  public class CodeEventStopContinuousSound : CodeEvent {
    [SerializeField, NotNull] private ContinuousSoundPlayer player;

    public override void onEvent() {
      player.stop();
    }
  }
}
