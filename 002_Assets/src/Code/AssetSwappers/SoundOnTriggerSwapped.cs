/*
 * Plays one sound the first time a collider on the Body layer enters this trigger. The sound comes
 * from the level part's assetSwapSoundInfo entry for this component's type, and SwapBaseSimple
 * picks one element at random when the component wakes.
 */
using System.Collections.Generic;
using Assets.Code;
using Assets.modules.module_sounds;
using UnityEngine;

namespace Code.AssetSwappers {
    public class SoundOnTriggerSwapped : SwapBaseSimple<WorldBindingLevelPart.SoundInfoArray, SoundInfo> {
        /// <summary>
        /// Latch that makes the sound play at most once per component, even if more body colliders
        /// enter later.
        /// </summary>
        private bool triggered;
        SoundInfo soundInfo;

        public void OnTriggerEnter2D(Collider2D collision) {
            if (triggered) return;
            if (collision.gameObject.layer == (int) unity_setting_handles.Layers.Body) {
                triggered = true;
                soundInfo.play(1f, 0f);
            }
        }
        
        protected override IDictionary<string, WorldBindingLevelPart.SoundInfoArray> extract(WorldBindingLevelPart lp) =>
            lp.assetSwapSoundInfo;

        protected override SoundInfo[] extract(WorldBindingLevelPart.SoundInfoArray arrayStruct) =>
            arrayStruct.array;

        /// <summary>
        /// Stores the randomly chosen element that OnTriggerEnter2D later plays.
        /// </summary>
        protected override void awake(SoundInfo element) => soundInfo = element;

        protected override string typeName => "SoundOnTriggerSwapped";
    }
}
