using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>
  /// Makes colored copies of one base material, one a color, and keeps them so that every part
  /// painted in a color shares its material.
  /// </summary>
  [CreateAssetMenu(menuName = "Game/Car Material Factory")]
  public class CarMaterialFactory : ScriptableObject, ICarMaterialFactory {
    [SerializeField, NotNull] Material _baseMaterial;

    readonly Dictionary<Color, Material> cache = new Dictionary<Color, Material>();

    public Material material(Color color) {
      if (!cache.TryGetValue(color, out var m)) {
        m = _baseMaterial ? new Material(_baseMaterial) : new Material(Shader.Find("Sprites/Default"));
        m.color = color;
        cache[color] = m;
      }
      return m;
    }
  }
}
