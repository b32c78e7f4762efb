/*
 * Repaints a wagon's sprite renderers from a TrainColorsBinding found under a given CarSprites
 * object. paintTrainWagonParts looks up that binding once and assigns each part's material to
 * every renderer in the matching array. It then replaces the first wagon's body sprites with a
 * fresh copy of the binding's prefab. If no binding is found, nothing is changed and an error is
 * logged.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  public class TrainWagonPartsBinding : MonoBehaviour {
    [NotNull, SerializeField] UnityEngine.SpriteRenderer[] wheels;
    [NotNull, SerializeField] UnityEngine.SpriteRenderer[] wheelProtection;
    [NotNull, SerializeField] UnityEngine.SpriteRenderer[] bigRoof;
    [NotNull, SerializeField] UnityEngine.SpriteRenderer[] door;
    [NotNull, SerializeField] UnityEngine.SpriteRenderer[] frame;
    [NotNull, SerializeField] UnityEngine.SpriteRenderer[] halfWall;
    [NotNull, SerializeField] UnityEngine.SpriteRenderer[] box;
    [NotNull, SerializeField] UnityEngine.SpriteRenderer[] smallRoof;
    [NotNull, SerializeField] UnityEngine.SpriteRenderer[] trunk;
    [SerializeField] UnityOptionGameObject firstWagonBodySprites;

    public void paintTrainWagonParts(CarSprites carSprites) {
      var colorsOpt = F.opt(carSprites.gameObject.GetComponentInChildren<TrainColorsBinding>());
      if (colorsOpt.isSome) {
        var colors = colorsOpt.get;
        setMaterials(bigRoof, colors.bigRoof);
        setMaterials(box, colors.box);
        setMaterials(door, colors.door);
        setMaterials(frame, colors.frame);
        setMaterials(halfWall, colors.halfWall);
        setMaterials(smallRoof, colors.smallRoof);
        setMaterials(trunk, colors.trunk);
        setMaterials(wheelProtection, colors.wheelProtection);
        setMaterials(wheels, colors.wheels);

        // The swap runs only when both options hold a value. The old body object is hidden rather
        // than destroyed, and the copy is placed under the same parent at its local origin.
        foreach (var bodySpritesGo in firstWagonBodySprites.value) {
          foreach (var bodySpritesPrefab in colors.firstWagonBodySpritesPrefab.value) {
            var parent = bodySpritesGo.transform.parent;
            bodySpritesGo.SetActive(false);
            // Passing false keeps the prefab's local transform relative to the new parent instead
            // of preserving its world position.
            var bodySprites =
              Object.Instantiate(bodySpritesPrefab, parent, false);

            bodySprites.transform.localPosition = Vector3.zero;
            bodySprites.SetActive(true);
          }
        }
        return;
      }
      Log.d.error($"{nameof(TrainColorsBinding)} is not found on {nameof(CarSprites)}");
    }

    /// <summary>
    /// An empty array leaves nothing changed; each listed renderer gets the same material.
    /// </summary>
    private static void setMaterials(IEnumerable<UnityEngine.SpriteRenderer> renderers, Material material) {
      foreach (var spriteRenderer in renderers) {
        spriteRenderer.material = material;
      }
    }
  }
}
