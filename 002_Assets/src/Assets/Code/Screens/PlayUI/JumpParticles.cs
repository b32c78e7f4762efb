/*
 * Marker subtype of CarParticles, found by type through getCarParticles.
 */
using static Assets.Code.Cars.BaseCar;
using JetBrains.Annotations;
using UnityEngine;

#pragma warning disable 660,661

namespace Assets.Code.Screens.PlayUI {
  public class JumpParticles : CarParticles {
  }
}
