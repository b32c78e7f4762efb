/*
 * Drives the visual extras of a car part (particle systems, trails, animations and per-screen
 * GameObject states) on the customization screen, in other UI and in gameplay. Each context has
 * its own setup call: customizationUiInit, initUi or init. After setup, lateUpdate runs while
 * driving and inMenuUpdate runs in menus. Particle systems are restarted by switching them off and
 * turning them back on one frame later. _goStateOverrides switch child objects on or off per
 * screen.
 */
using System;
using AdvancedInspector;
using Assets.Code.Cars.assets;
using Assets.Code.CarVisuals;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using H = AdvancedInspector.HelpType;

namespace Assets.Code.Cars.Customizable {
  public class CarPartSprites : CarPartSpritesBase {
    const string PARTICLE_TRAIL_GROUP = "Particles and Trails";
    const string MIGRATION = "Migrate this";
    
    [SerializeField, Tab(EditorTab.Runtime)]
    private CarAnimationBase[] carAnimations;

    [SerializeField, NotNull, Tooltip("Particles that will be enabled on next frame"), 
     Group(PARTICLE_TRAIL_GROUP), Tab(EditorTab.Runtime)]
    private ParticleSystem[] particleSystems = F.emptyArray<ParticleSystem>();

    [SerializeField, Group(PARTICLE_TRAIL_GROUP), Tab(EditorTab.Runtime)]
    bool emitWhileOnlyMovingForward;

    [SerializeField, Group(PARTICLE_TRAIL_GROUP), Tab(EditorTab.Runtime)]
    bool emissionRateBasedOnSpeed;
    /// <summary>
    /// Backs the Inspect condition below, so the modifier is shown only when speed-based emission
    /// is on.
    /// </summary>
    private bool useEmissionRateBasedOnSpeed => emissionRateBasedOnSpeed;

    [SerializeField, Inspect("useEmissionRateBasedOnSpeed"), Group(PARTICLE_TRAIL_GROUP), Tab(EditorTab.Runtime)]
    float emissionRateModifier = 1f;

    [SerializeField, NotNull, Group(PARTICLE_TRAIL_GROUP), Tab(EditorTab.Runtime)]
    UnityOptionUIParticlesdData _particlesUiOverride;

    [SerializeField, NotNull, Tab(EditorTab.Runtime)]
    UnityOptionMotoCharacterBinding _motoCharacterBinding;

    /// <summary>
    /// Trails that customizationUiInit switches on with a fixed world speed.
    /// </summary>
    [SerializeField, NotNull, Group(PARTICLE_TRAIL_GROUP), Tab(EditorTab.Runtime)]
    private UITrailData[] _trailDrawerDatas = F.emptyArray<UITrailData>();

    [SerializeField, NotNull, Group(MIGRATION), Help(H.Warning, "onInitialize is not used anymore, use _goStateOverrides")]
    private UnityEvent onInitialize = new UnityEvent();

    [SerializeField, Tab(EditorTab.Runtime), Help(H.Info, "Used when additional initialization is needed.")]
    private CarPartInitializer[] _additionalInitializers;

    [SerializeField, NotNull, Help(H.Info, "Used when different gameobject state is needed in UI/PlayScreen.")]
    private GameObjectStateHandler[] _goStateOverrides = F.emptyArray<GameObjectStateHandler>(); 
    
    [Serializable]
    private class GameObjectStateHandler {
      [SerializeField, NotNull] private GameObject _gameObject;

      public void initUI() => _gameObject.SetActive(_enabledInUI);
      public void initCarCustomization() => _gameObject.SetActive(_enabledInCustomization);
      public void initPlayScreen() => _gameObject.SetActive(_enabledInPlayscreen);
      
      public GameObject gameObject => _gameObject;

      [SerializeField, Help(H.Info, "Enabled in all game UI, except customization screen.")]
      private bool _enabledInUI = true;
      public bool enabledInUI => _enabledInUI;
      [SerializeField]
      public bool _enabledInCustomization = true;
      public bool enabledInCustomization => _enabledInCustomization;
      [SerializeField]
      public bool _enabledInPlayscreen = true;
      public bool enabledInPlayscreen => _enabledInPlayscreen;
    }

    [Serializable]
    public class UnityOptionMotoCharacterBinding : UnityOption<MotoCharacterBinding> { }
    
    public void customizationUiInit() {
      foreach (var particles in particleSystems) {
        var emission = particles.emission;
        emission.enabled = false;
        particles.gameObject.SetActive(false);
        // The emission module is a handle into the particle system, so the captured copy still
        // turns the real emission back on when this runs one frame later.
        ASync.NextFrame(() => {
          particles.gameObject.SetActive(true);
          emission.enabled = true;
          particles.Play();
        });
      }
      
      // Trails are forced active and given the configured world speed, which is (-30, 0, 0) unless
      // set otherwise.
      foreach (var data in _trailDrawerDatas) {
        data.trailDrawer.gameObject.SetActive(true);
        data.trailDrawer.setForcedWorldSpeed(data.uiTrailWorldSpeed);
      }
      
      foreach (var stateHandler in _goStateOverrides) stateHandler.initCarCustomization();
    }

    [Serializable]
    private class UITrailData {
      [SerializeField, NotNull] TrailDrawer _trailDrawer;
      [SerializeField] Vector3 _uiTrailWorldSpeed = new Vector3(-30, 0, 0);

      public Vector3 uiTrailWorldSpeed => _uiTrailWorldSpeed;
      public TrailDrawer trailDrawer => _trailDrawer;
    }

    [Serializable]
    private class UIParticlesData {
      [SerializeField] float _rateOverTimeMultiplier = 5f;
      /// <summary>Direwct velocity added to each particle</summary>
      [SerializeField] Vector3 _movement = new Vector3(-5, 0, 0);

      public float rateOverTimeMultiplier => _rateOverTimeMultiplier;
      public Vector3 movement => _movement;
    }

    #pragma warning disable 169
    [Serializable]
    private class UnityOptionUIParticlesdData : UnityOption<UIParticlesData> {}
    #pragma warning restore 169

    /// <summary>
    /// Play-screen setup uses the same delayed particle restart as customizationUiInit, but it
    /// leaves trails alone and turns playOnAwake on.
    /// </summary>
    public void init() {
      foreach (var particles in particleSystems) {
        var emission = particles.emission;
        emission.enabled = false;
        var main = particles.main;
        // playOnAwake is set before the object is switched off, so reactivating it next frame also
        // starts playback, alongside the explicit Play call.
        main.playOnAwake = true;

        particles.gameObject.SetActive(false);
        ASync.NextFrame(() => {
          particles.gameObject.SetActive(true);
          emission.enabled = true;
          particles.Play();
        });
      }
      
      foreach (var stateHandler in _goStateOverrides) stateHandler.initPlayScreen();
    }

    /// <summary>
    /// Only applies the UI state flags; particles and trails are left as they are.
    /// </summary>
    public void initUi() {
      foreach (var stateHandler in _goStateOverrides) stateHandler.initUI();
    }
    
    public void lateUpdate(
      BaseCar car, Option<CarAudioPlayer> maybeCarAudio, BaseCar.DriveMode driveMode, int framesSinceLastWheelCollision
    ) {
      foreach (var _ in particleSystems) {
        var emission = _.emission;
        // When set, particles emit only while the drive mode is AccelerateForward and stop in
        // every other mode.
        if (emitWhileOnlyMovingForward) {
          emission.enabled = driveMode == BaseCar.DriveMode.AccelerateForward;
        }
        if (emissionRateBasedOnSpeed) {
          // The rate per second is speed times the modifier: a body speed of 10 with a modifier of
          // 1.5 gives 15.
          emission.rateOverTime = new ParticleSystem.MinMaxCurve(car.body.velocity.magnitude * emissionRateModifier);
        }
      }
      
      // The optional audio player is mapped to its interface type for the animation call.
      foreach (var _ in carAnimations) _.update(car, maybeCarAudio.map<ICarAudioPlayer>(a => a), driveMode, framesSinceLastWheelCollision);
    }

    public void inMenuUpdate() {
      foreach (var animation in carAnimations) animation.inMenuUpdate();
      foreach (var particles in particleSystems) {
        var emission = particles.emission;
        
        // The option yields its value at most once, so with no override the particles are not
        // changed in menus.
        foreach (var particlesData in _particlesUiOverride.value) {
          // Sized to maxParticles so GetParticles can return every live particle; a new buffer is
          // allocated on each call.
          var particleArray = new ParticleSystem.Particle[particles.main.maxParticles];
          var rateOverTime = emission.rateOverTime;
          // Turns the distance-based rate into a constant time-based one: a multiplier of 5 and a
          // rate-over-distance of 2 at 0.7 give 10 particles per second.
          rateOverTime.constant = particlesData.rateOverTimeMultiplier * emission.rateOverDistance.Evaluate(0.7f);
          rateOverTime.mode = ParticleSystemCurveMode.Constant;
          emission.rateOverTime = rateOverTime;

          var aliveParticles = particles.GetParticles(particleArray);
          for (var particleIdx = 0; particleIdx < aliveParticles; particleIdx++) {
            // Because this runs on every menu update, each live particle's velocity grows by
            // movement once per call.
            particleArray[particleIdx].velocity += particlesData.movement;
          }
          particles.SetParticles(particleArray, aliveParticles);
        }
      }
    }

    public UnityOptionMotoCharacterBinding motoCharacterBinding => _motoCharacterBinding;
    public CarPartInitializer[] additionalInitializers => _additionalInitializers;
  }
}
