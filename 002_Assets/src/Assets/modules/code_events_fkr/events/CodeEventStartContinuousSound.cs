/*
 * Code event that starts the assigned continuous sound player, at the configured volume when one
 * is set, otherwise through its plain play call.
 */
using Assets.modules.code_events.Events;
using Assets.modules.module_sounds;
using JetBrains.Annotations;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Functional;

namespace Assets.modules.code_events_fkr.events {
  [AddComponentMenu("")]
  public class CodeEventStartContinuousSound : CodeEvent {
    [SerializeField]
    [NotNull]
    ContinuousSoundPlayer player;

    [SerializeField]
    [NotNull]
    UnityOptionFloat volume;

    public override void onEvent() {
      // The volume is read without a check, so this is reached only after isSome has confirmed a
      // value.
      if (volume.isSome)
        player.playWithVolume(volume.value.__unsafeGetValue);
      else
        player.play();
    }
  }
}
