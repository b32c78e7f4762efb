/*
 * Drives a wheel's particles from its hinge joint and its ground contacts. On Start a subclass
 * supplies the particle system; if none is supplied, the component disables itself, and otherwise
 * it subscribes to the wheel's enter and stay collisions. Each matching collision stores a contact
 * and sets a flag. The next FixedUpdate then emits particles at that contact, facing along its
 * normal, with rate and speed proportional to the joint speed.
 */
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  abstract class WheelParticlesBase : MonoBehaviour, IMB_Start, IMB_FixedUpdate {
    [NotNull, SerializeField] HingeJoint2D wheelJoint;
    public float emmisionRate = 1;
    public float speedRate = 1;

    public LayerMask layerMask;
    public bool _withTag;

    [SerializeField]
    [AdvancedInspector.TextField(AdvancedInspector.TextFieldType.Tag), AdvancedInspector.Inspect("withTag")]
    string tagMask;

    bool withTag => _withTag;

    public Vector3 rotationForward;
    public Vector3 rotationBack;

    public Vector3 posForward;
    public Vector3 posBack;

    [NotNull, SerializeField] protected Transform particlesParent;

    protected struct WheelParticles {
      public readonly ParticleSystem system;
      public readonly Transform inner;

      public  WheelParticles(
        ParticleSystem system, Transform inner
      ) {
        this.system = system;
        this.inner = inner;
      }
    }

    WheelParticles particles;
    ParticleSystem.EmissionModule emission;

    bool emitParticles;
    ContactPoint2D contact;

    protected abstract Option<WheelParticles> getWheelParticlesOpt();

    public void Start() {
      var wheelParticlesOpt = getWheelParticlesOpt();

      if (wheelParticlesOpt.isSome) {
        particles = wheelParticlesOpt.get;
        wheelJoint.gameObject.EnsureComponent<Collision2DObs>().collisionEnterStay
          .subscribe(gameObject, onCollision);
        emission = particles.system.emission;
      }
      else {
        Log.d.error($"{nameof(wheelParticlesOpt)} is None on {name}!", this);
        enabled = false;
      }
    }

    /// <summary>
    /// Only objects on a layer in layerMask pass, and when withTag is set they must also carry
    /// tagMask; only the first contact point is kept.
    /// </summary>
    private void onCollision(Collision2D col) {
      if (
      (1 << col.gameObject.layer & layerMask) == 0 ||
       withTag && !col.gameObject.CompareTag(tagMask)
      ) return;
       contact = col.contacts[0];
      emitParticles = true;
    }

    public void FixedUpdate() {
      // Emission stays on only for a physics step that follows a collision, because the flag is
      // cleared at the end of each step.
      emission.enabled = emitParticles;
      if (!emitParticles) return;

      var jointSpeed = wheelJoint.jointSpeed;
      emission.rateOverTime = new ParticleSystem.MinMaxCurve(Mathf.Abs(jointSpeed) * emmisionRate);

      var main = particles.system.main;
      main.startSpeed = new ParticleSystem.MinMaxCurve(Mathf.Abs(jointSpeed) * speedRate);

      particlesParent.position = new Vector3(
        contact.point.x, contact.point.y, transform.position.z
      );
      // Atan2 gives the normal's angle, and subtracting 90 degrees points the parent's up axis
      // along it; for example, a normal of (0,1) gives 90 - 90 = 0.
      particlesParent.rotation = Quaternion.Euler(
        0, 0, Mathf.Atan2(contact.normal.y, contact.normal.x) * Mathf.Rad2Deg - 90f
      );

      // A positive joint speed picks the forward pose; zero or negative picks the back one.
      particles.inner.localEulerAngles = jointSpeed > 0 ? rotationForward : rotationBack;
      particles.inner.localPosition = jointSpeed > 0 ? posForward : posBack;

      emitParticles = false;
    }
  }
}
