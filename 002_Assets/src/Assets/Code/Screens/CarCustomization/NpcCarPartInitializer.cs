/*
 * Applies the serialized colour data to the assigned car part sprites once, in Unity's Start,
 * using the given material factory.
 */
using Assets.Code.Cars.Customizable;
using Assets.modules.module_sounds;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.CarCustomization {
  public class NpcCarPartInitializer : MonoBehaviour {
    [SerializeField, NotNull] CarPartSprites _part;
    [SerializeField, NotNull] ColorData _colorData;
    [SerializeField, NotNull] CarMaterialFactory _materialFactory;

    public void Start() {
      _colorData.applyTo(_part, _materialFactory);
    }
  }
}
