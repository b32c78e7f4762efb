using Serializable = System.SerializableAttribute;
using Assets.Code.Cars.assets;
using Assets.Code.Cars.Customizable;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>
  /// Anything the player or the game drives through a level. Each frame of physics it is told how
  /// to drive and how much to tilt; each kind of car moves in its own way. A car set up with its
  /// look spawns its sprites, and the player's car also gets an engine sound.
  /// </summary>
  public abstract class BaseCar : MonoBehaviour, IMB_FixedUpdate, IMB_LateUpdate, IMB_OnTriggerEnter2D, IMB_OnCollisionEnter2D {
    public enum DriveMode : byte {
      Nothing,
      AccelerateForward,
      AccelerateForwardWithPartialSpeed,
      AccelerateBackward,
      DecelerateReverse
    }

    /// <summary>Forward wins when both are pressed.</summary>
    public static DriveMode driveMode(bool forward, bool backward) =>
      forward ? DriveMode.AccelerateForward : backward ? DriveMode.AccelerateBackward : DriveMode.Nothing;

    /// <summary>What only the player's car has.</summary>
    public class PlayerCarSpecificInitData {
      public readonly CarAudioDataSO audio;

      public PlayerCarSpecificInitData(CarAudioDataSO audio) { this.audio = audio; }

      public override string ToString() => $"{nameof(PlayerCarSpecificInitData)}({nameof(audio)}: {audio})";
    }

    /// <summary>The look a car is set up with: its sprites prefab and the parts to put on it.</summary>
    public class CarInitData {
      public readonly CarSprites sprites;
      public readonly PartsForSingleCar parts;
      public readonly CarMaterialFactory materialFactory;
      public readonly Option<PlayerCarSpecificInitData> playerCarData;

      public CarInitData(
        CarSprites sprites, PartsForSingleCar parts, CarMaterialFactory materialFactory,
        Option<PlayerCarSpecificInitData> playerCarData
      ) {
        this.sprites = sprites;
        this.parts = parts;
        this.materialFactory = materialFactory;
        this.playerCarData = playerCarData;
      }

      public override string ToString() => $"{nameof(CarInitData)}({nameof(sprites)}: {sprites}, {nameof(parts)}: {parts})";
    }

    /// <summary>The player's car: its spawned sprites and its engine sound.</summary>
    public class PlayerCar {
      public readonly CarSprites sprites;
      public readonly Option<CarAudioPlayer> maybeCarAudioPlayer;

      public PlayerCar(CarSprites sprites, Option<CarAudioPlayer> maybeCarAudioPlayer) {
        this.sprites = sprites;
        this.maybeCarAudioPlayer = maybeCarAudioPlayer;
      }
    }

    [SerializeField, NotNull] Rigidbody2D _body;

    readonly Subject<Collider2D> _carTrigger = new Subject<Collider2D>();
    readonly Subject<Collision2D> _collisionEnters = new Subject<Collision2D>();
    readonly Subject<Unit> _onFixedUpdate = new Subject<Unit>();

    public Rigidbody2D body => _body;
    public Option<PlayerCar> maybePlayerCar { get; private set; } = Option<PlayerCar>.None;
    /// <summary>Triggers the car drives through.</summary>
    public IObservable<Collider2D> carTrigger => _carTrigger;
    /// <summary>The finish line the car drives through (a trigger tagged Finish).</summary>
    public IObservable<Collider2D> finishTrigger => _carTrigger.filter(c => c.CompareTag(unity_setting_handles.Tags.Finish));
    public IObservable<Collision2D> collisionEnters => _collisionEnters;
    public IObservable<Unit> onFixedUpdate => _onFixedUpdate;
    /// <summary>Set while something changed the car's look (for example it got sick).</summary>
    public bool materialChanged { get; set; }
    /// <summary>How the car was last driven, for its sounds and animations.</summary>
    public DriveMode driveModeForSounds { get; protected set; }
    /// <summary>Set once the car was first driven.</summary>
    public bool startedDriving { get; private set; }
    /// <summary>Set when the car can't go on (for example it lies on its roof).</summary>
    public bool lost { get; set; }
    /// <summary>Physics frames since a wheel last touched something.</summary>
    public virtual int framesSinceLastWheelCollision => 0;

    public abstract Option<ICarUsingLevelNumber> asCarUsingLevelNumber { get; }

    /// <summary>Sets the car up; with init data its sprites are spawned, and the player's car also gets its sound.</summary>
    public virtual void init(bool realPlayer, Option<CarInitData> carInitData = default) {
      resetState();
      foreach (var data in carInitData) {
        var sprites = Instantiate(data.sprites, _body ? _body.transform : transform, false);
        sprites.spawnCarParts(new CarSprites.LoaderArgs(data.parts, Option<com.beltelor.ObroVia.Data.UnityLayer>.None, data.materialFactory));
        foreach (var playerData in data.playerCarData) {
          var audioPlayer = F.opt(playerData.audio).map(audio => new CarAudioPlayer(audio, gameObject.AddComponent<AudioSource>()));
          foreach (var player in audioPlayer) player.playAudio();
          maybePlayerCar = new PlayerCar(sprites, audioPlayer).some();
        }
      }
    }

    /// <summary>Back to how it was before the first drive.</summary>
    public virtual void resetState() {
      startedDriving = false;
      lost = false;
      driveModeForSounds = DriveMode.Nothing;
    }

    /// <summary>Drives the car for one physics frame; tilt is from -1 (back) to 1 (front).</summary>
    public void updatePhysics(DriveMode driveMode, float tilt) {
      if (driveMode != DriveMode.Nothing) startedDriving = true;
      updatePhysicsInner(driveMode, tilt, wheelsInAir);
    }

    protected virtual bool wheelsInAir => false;

    protected abstract void updatePhysicsInner(DriveMode driveMode, float tilt, bool wheelsInAir);

    public void FixedUpdate() => _onFixedUpdate.push(F.unit);

    /// <summary>The player's car parts follow how the car is driven.</summary>
    public void LateUpdate() {
      foreach (var playerCar in maybePlayerCar) {
        foreach (var part in playerCar.sprites.parts)
          if (part) part.lateUpdate(this, playerCar.maybeCarAudioPlayer, driveModeForSounds, framesSinceLastWheelCollision);
      }
    }

    public void OnTriggerEnter2D(Collider2D collision) => _carTrigger.push(collision);
    public void OnCollisionEnter2D(Collision2D collision) => _collisionEnters.push(collision);
  }

  /// <summary>A car of a level that shows which level it is in.</summary>
  public interface ICarUsingLevelNumber {}

  [Serializable]
  public class UnityOptionBaseCar : com.beltelor.TLPLib.unity_serialization.UnityOption<BaseCar> {}
}
