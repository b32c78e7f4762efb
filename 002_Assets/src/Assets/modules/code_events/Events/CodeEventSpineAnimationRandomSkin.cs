/*
 * When its event fires, picks a skin at random from a non-empty inspector list and rebuilds the
 * referenced Spine skeleton from its shared data with that skin set.
 */
using System;
using System.Collections.Generic;
using AdvancedInspector;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using Spine.Unity;
using UnityEngine;
using com.beltelor.TLPLib.Extensions;

namespace Assets.modules.code_events.Events  {
  [AddComponentMenu("")]
  public class CodeEventSpineAnimationRandomSkin : CodeEvent {
    [SerializeField] private SkeletonAnimation spineAnimation;
    [SerializeField, NonEmpty, Expandable(AlwaysExpanded = true), Collection(AlwaysExpanded = true)] private SkinField[] skins;

    [Serializable]
    class SkinField {
      [SpineSkin("", "spineAnimation")] public string name;
    }
    public override void onEvent() {
      foreach (var skin in ((IList<SkinField>) skins).random()) {
        var data = spineAnimation.skeleton.data;
        // Rebuilding from the shared data drops the old skeleton's pose and attachments, so
        // SetSkin starts from setup state.
        spineAnimation.skeleton = new Spine.Skeleton(data);
        spineAnimation.skeleton.SetSkin(skin.name);
      }
    }
  }
}
