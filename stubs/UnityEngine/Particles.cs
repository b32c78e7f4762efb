// Stand-in for the Unity engine: ParticleSystem and the modules the game touches. No particle is
// simulated: a system holds its settings and whether it plays; it has no live particles. As in
// Unity, a module is a handle: setting a value on a copy of it changes the system.
using System.Collections.Generic;

namespace UnityEngine {
  public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
  public enum ParticleSystemTriggerEventType { Inside, Outside, Enter, Exit }

  public sealed class ParticleSystem : Component {
    public struct MinMaxCurve {
      public ParticleSystemCurveMode mode { get; set; }
      public float constantMax { get; set; }
      /// <summary>The same value as constantMax, as in Unity.</summary>
      public float constant { get => constantMax; set => constantMax = value; }

      public MinMaxCurve(float constant) : this() { constantMax = constant; }

      /// <summary>Only constants are kept, so every time gives the constant.</summary>
      public float Evaluate(float time) => constantMax;

      public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
    }

    public struct Particle {
      public Vector3 position { get; set; }
      public Vector3 velocity { get; set; }
      public float remainingLifetime { get; set; }
      public Color32 startColor { get; set; }
    }

    public struct MainModule {
      readonly ParticleSystem system;
      internal MainModule(ParticleSystem system) { this.system = system; }

      public float duration { get => system.duration; set => system.duration = value; }
      public bool playOnAwake { get => system.playOnAwake; set => system.playOnAwake = value; }
      public int maxParticles { get => system.maxParticles; set => system.maxParticles = value; }
      public MinMaxCurve startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
      public MinMaxCurve startRotation { get => system.startRotation; set => system.startRotation = value; }
    }

    public struct EmissionModule {
      readonly ParticleSystem system;
      internal EmissionModule(ParticleSystem system) { this.system = system; }

      public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
      public MinMaxCurve rateOverTime { get => system.rateOverTime; set => system.rateOverTime = value; }
      public MinMaxCurve rateOverDistance { get => system.rateOverDistance; set => system.rateOverDistance = value; }
    }

    bool playOnAwake = true, emissionEnabled = true, playing;
    float duration = 5;
    int maxParticles = 1000;
    MinMaxCurve startSpeed = 5, startRotation, rateOverTime = 10, rateOverDistance;

    public MainModule main => new MainModule(this);
    public EmissionModule emission => new EmissionModule(this);
    /// <summary>The playback position; it stays where it was set, as nothing plays on.</summary>
    public float time { get; set; }

    public void Play() { Play(true); }
    public void Play(bool withChildren) {
      playing = true;
      if (withChildren) foreach (var child in GetComponentsInChildren<ParticleSystem>()) child.playing = true;
    }

    public void Stop() {
      foreach (var child in GetComponentsInChildren<ParticleSystem>()) child.playing = false;
    }

    public void Emit(int count) { }
    public void Clear() { }

    public int GetParticles(Particle[] particles) => 0;
    public void SetParticles(Particle[] particles, int size) { }

    public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles) {
      particles.Clear();
      return 0;
    }

    public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles) { }
  }
}
