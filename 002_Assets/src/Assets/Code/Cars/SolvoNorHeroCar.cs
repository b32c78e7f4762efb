using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// The runner hero of the weapons game: it runs forward by itself at its running speed (which
  /// the level can change), jumps when it stands on something, can be held in place, and dies.
  /// </summary>
  public class SolvoNorHeroCar : BaseCarStandard {
    [SerializeField] float _runSpeed = 8;
    [SerializeField] float _jumpSpeed = 12;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived] CodeEvent[] _onJump = CodeEvent.empty;
    [SerializeField, NotNull, AdvancedInspector.CreateDerived] CodeEvent[] _onDeath = CodeEvent.empty;

    float speed;
    bool grounded, dead, listening;

    /// <summary>While set, the hero does not run.</summary>
    public readonly IRxRef<bool> stayInPlace = RxRef.a(false);

    public override Option<ICarUsingLevelNumber> asCarUsingLevelNumber => F.none<ICarUsingLevelNumber>();

    public override void init(bool realPlayer, Option<CarInitData> carInitData = default) {
      base.init(realPlayer, carInitData);
      if (listening) return;
      listening = true;
      // Touching anything puts the hero back on its feet.
      collisionEnters.subscribe(gameObject, _ => grounded = true);
    }

    public override void resetState() {
      base.resetState();
      speed = _runSpeed;
      dead = false;
    }

    public void changeSpeed(float speed) => this.speed = speed;

    public void jump() {
      if (dead || !grounded) return;
      grounded = false;
      var velocity = body.velocity;
      velocity.y = _jumpSpeed;
      body.velocity = velocity;
      _onJump.invoke();
    }

    public void initiateDeath() {
      if (dead) return;
      dead = true;
      lost = true;
      body.velocity = Vector2.zero;
      _onDeath.invoke();
    }

    protected override void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir) {
      var running = !dead && !stayInPlace.value;
      driveModeForSounds = running ? DriveMode.AccelerateForward : DriveMode.Nothing;
      var velocity = body.velocity;
      velocity.x = running ? speed * calculatedBoost : 0;
      body.velocity = velocity;
    }
  }
}
