using static Assets.Code.Cars.BaseCar;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

#pragma warning disable 660,661

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Base for particle bundles attached to a car; subclasses exist so getCarParticles can search by
  /// concrete type.
  /// </summary>
  public abstract class CarParticles : MonoBehaviour {
    [SerializeField] protected ParticleSystem[] particles;

    /// <summary>
    /// Plays every system in the serialized array; an empty array plays nothing.
    /// </summary>
    public void play() {
      foreach (var particle in particles) particle.Play();
    }

    // @param fallbackParticlesOffset : local position of the fallback particles when they have to be instantiated
    //
    // @return existing particles of the requested type, or a newly instantiated fallback prefab
    public static CarParticlesComponent getCarParticles<CarParticlesComponent>(
        Car car, PlayerCar playerCar, 
        CarParticlesComponent fallbackParticlesPrefab, Vector2 fallbackParticlesOffset
    ) where CarParticlesComponent : CarParticles =>
      (
        // look for correct type in player's car
        playerCar.sprites.GetComponentInChildrenOption<CarParticlesComponent>()
        // look for correct type in the given car
        || car.GetComponentInChildrenOption<CarParticlesComponent>()
      )
      // if no particles were found we instantiate the prefab on the fly
      .getOrElse(() => {
        // The fallback is parented to the body placement spot so it moves with the player's car
        // sprites.
        var fallback = GameObject.Instantiate(fallbackParticlesPrefab, playerCar.sprites.bodyPlacement.placementSpot.transform);
        // Set after parenting, so the offset is relative to the placement spot, not world space.
        fallback.transform.localPosition = fallbackParticlesOffset;
        return fallback;
      })
    ;
  }
}
