/*
 * Declares a sprite set type built entirely on CarPartSpritesBase, plus a ResourceReference
 * subclass that points to it.
 */
using com.beltelor.TLPLib.ResourceReference;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class CarPartSpritesUIOverride : CarPartSpritesBase {}
  
  public class CarPartSpritesUIOverrideReference : ResourceReference<CarPartSpritesUIOverride> {}
}
