/*
 * Holds inspector references for trick feedback: a container, a wheelie tween, two flip effects
 * and three sounds. The serializable subclass fixes UnityOption's type argument so Unity can
 * serialize the field.
 */
using Assets.Code.Screens.Bindings;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.unity_serialization;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class TricksBinding : MonoBehaviour {
    [NotNull] public GameObject container;
    public DOTweenAnimation wheelieAnim;
    public BackflipEffectBinding backFlipAnim, frontFlipAnim;
    public SoundInfo backFlipSound, frontFlipSound, wheelieSound;
  }

  [System.Serializable]
  public class TricksBindingOption : UnityOption<TricksBinding> {}
}
