/*
 * Applies one color to a serialized set of targets, each either a renderer or a text.
 */
using Assets.Code.Screens;
using Assets.Code.Utils;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.MiniGames {
  public class Colorable : MonoBehaviour {
    [SerializeField, NotNull] [NonEmpty]
    ColoringScreenBinding.UnityEitherRenderers[] renderers;

    public void setColor(Color color) {
      // Renderers get the color through their material, texts get it directly.
      foreach (var r in renderers)
        r.value.fold_(
          renderer => renderer.material.color = color,
          text => text.color = color
        );
    }
  }
}
