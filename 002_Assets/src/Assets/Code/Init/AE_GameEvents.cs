/*
 * Analytics events the game reports, plus RaceEventData, which AE_RaceEnd reads. Each event keeps
 * its values in readonly fields set by its constructor. On demand, it turns them into the form of
 * each service it implements. The GA form is the event name with one or two texts. The Firebase
 * form is a parameter map whose numbers are widened to long and whose texts go through
 * firebaseParam with a Trim value. The Flurry form has the same keys with every value as a string.
 * Both maps start from their service's empty parameters and grow by chained addAnd calls.
 */
using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>The game was started, with how the device is connected.</summary>
  public class AE_LaunchUser : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly GamePrefs gamePrefs;
    public readonly NetworkReachability reachability;

    public AE_LaunchUser(GamePrefs gamePrefs, NetworkReachability reachability) {
      this.gamePrefs = gamePrefs;
      this.reachability = reachability;
    }

    public string eventName => "launch_user";
    /// <summary>
    /// The GA text is the enum's name, so a Wi-Fi connection reads as ReachableViaLocalAreaNetwork
    /// and no connection as NotReachable.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, reachability.ToString());
    /// <summary>
    /// Firebase gets the same name under the key reachability, passed through firebaseParam with
    /// Trim.Long.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("reachability", reachability.ToString().firebaseParam(FirebaseEvent.Trim.Long));
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("reachability", reachability.ToString());
  }

  /// <summary>The system asked the player for the game's permissions.</summary>
  public class AE_PermissionsPopup : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly GamePrefs gamePrefs;

    public AE_PermissionsPopup(GamePrefs gamePrefs) { this.gamePrefs = gamePrefs; }

    public string eventName => "permissions_popup";
    /// <summary>
    /// GA gets the fixed text Shown, while Firebase and Flurry get the event name with no
    /// parameters at all.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, "Shown");
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() => FirebaseEvent.createEmptyParams();
    public IDictionary<string, string> flurryParams() => FlurryEvent.createEmptyParams();
  }

  /// <summary>A session started: its number and the days since the game was first started.</summary>
  public class AE_FacebookSession : IFirebaseEvent, IFlurryEvent {
    public readonly int sessionNumber, daysSinceFirstBootup;

    public AE_FacebookSession(int sessionNumber, int daysSinceFirstBootup) {
      this.sessionNumber = sessionNumber;
      this.daysSinceFirstBootup = daysSinceFirstBootup;
    }

    /// <summary>
    /// This event has no GA form and goes only to Firebase and Flurry. Firebase gets both counts as
    /// longs, so a fifth session three days in sends 5 and 3, where Flurry gets the strings "5" and
    /// "3".
    /// </summary>
    public string eventName => "session";
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("session_number", new OneOf<string, long, double>((long) sessionNumber))
        .addAnd("days_since_install", new OneOf<string, long, double>((long) daysSinceFirstBootup));
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("session_number", sessionNumber.ToString())
        .addAnd("days_since_install", daysSinceFirstBootup.ToString());
  }

  /// <summary>A store purchase was tried, with the coins the player had then.</summary>
  public class AE_StoreIAP : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly GamePrefs gamePrefs;
    public readonly int coins;
    /// <summary>
    /// Empty when the purchase was not for a car; both maps then send an empty car title.
    /// </summary>
    public readonly Option<CarsSkinModel> car;
    public readonly bool successful;
    public readonly Option<uint> currencyAmount;
    public readonly Option<string> price;
    public readonly string screen;

    public AE_StoreIAP(
      GamePrefs gamePrefs, int coins, Option<CarsSkinModel> car, bool successful,
      Option<uint> currencyAmount, Option<string> price, string screen
    ) {
      this.gamePrefs = gamePrefs;
      this.coins = coins;
      this.car = car;
      this.successful = successful;
      this.currencyAmount = currencyAmount;
      this.price = price;
      this.screen = screen;
    }

    public string eventName => "store_iap";
    /// <summary>
    /// GA gets Success or Failed, followed by the screen name.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, successful ? "Success" : "Failed", screen);
    /// <summary>
    /// Missing options fall back to fixed values: no currency amount gives 0, and no price or car
    /// gives an empty string. successful goes as bool's text, True or False.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("successful", successful.ToString().firebaseParam(FirebaseEvent.Trim.KeepRightSide))
        .addAnd("coins", new OneOf<string, long, double>((long) coins))
        .addAnd("amount", new OneOf<string, long, double>((long) currencyAmount.getOrElse(0u)))
        .addAnd("price", price.getOrElse("").firebaseParam(FirebaseEvent.Trim.KeepRightSide))
        .addAnd("screen", screen.firebaseParam(FirebaseEvent.Trim.Long))
        .addAnd("car", car.fold("", c => c.binding.title).firebaseParam(FirebaseEvent.Trim.Long));
    /// <summary>
    /// Same keys and fallbacks as the Firebase map, with every number written as decimal text.
    /// </summary>
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("successful", successful.ToString())
        .addAnd("coins", coins.ToString())
        .addAnd("amount", currencyAmount.getOrElse(0u).ToString())
        .addAnd("price", price.getOrElse(""))
        .addAnd("screen", screen)
        .addAnd("car", car.fold("", c => c.binding.title));
  }

  /// <summary>What a race was: its world, its level and the car it was driven with.</summary>
  public class RaceEventData {
    public readonly string worldName;
    public readonly string level;
    public readonly string carName;

    public RaceEventData(string worldName, string level, string carName) {
      this.worldName = worldName;
      this.level = level;
      this.carName = carName;
    }

    /// <summary>
    /// Writes every field by name, for example RaceEventData(worldName: W, level: L, carName: C).
    /// </summary>
    public override string ToString() =>
      $"{nameof(RaceEventData)}({nameof(worldName)}: {worldName}, {nameof(level)}: {level}, {nameof(carName)}: {carName})";
  }

  /// <summary>A race ended: where, how, and what the player won.</summary>
  public class AE_RaceEnd : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
    public readonly GamePrefs gamePrefs;
    public readonly RaceEventData race;
    public readonly int coins, coinsWon, timeSeconds, distanceMeters, levelsCompleted;
    public readonly uint place;

    public AE_RaceEnd(
      GamePrefs gamePrefs, RaceEventData race, int coins, int coinsWon, int timeSeconds, int distanceMeters,
      int levelsCompleted, uint place
    ) {
      this.gamePrefs = gamePrefs;
      this.race = race;
      this.coins = coins;
      this.coinsWon = coinsWon;
      this.timeSeconds = timeSeconds;
      this.distanceMeters = distanceMeters;
      this.levelsCompleted = levelsCompleted;
      this.place = place;
    }

    public string eventName => "race_end";
    /// <summary>
    /// GA carries only where the race was, world then level; the race's results go just to Firebase
    /// and Flurry.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, race.worldName, race.level);
    /// <summary>
    /// The int counts and the uint place all fit in a long, so no value is lost: a third place
    /// sends 3 here and "3" to Flurry.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("world", race.worldName.firebaseParam(FirebaseEvent.Trim.Long))
        .addAnd("level", race.level.firebaseParam(FirebaseEvent.Trim.Long))
        .addAnd("car", race.carName.firebaseParam(FirebaseEvent.Trim.Long))
        .addAnd("coins", new OneOf<string, long, double>((long) coins))
        .addAnd("coins_won", new OneOf<string, long, double>((long) coinsWon))
        .addAnd("time", new OneOf<string, long, double>((long) timeSeconds))
        .addAnd("distance", new OneOf<string, long, double>((long) distanceMeters))
        .addAnd("levels_completed", new OneOf<string, long, double>((long) levelsCompleted))
        .addAnd("place", new OneOf<string, long, double>((long) place));
    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
        .addAnd("world", race.worldName)
        .addAnd("level", race.level)
        .addAnd("car", race.carName)
        .addAnd("coins", coins.ToString())
        .addAnd("coins_won", coinsWon.ToString())
        .addAnd("time", timeSeconds.ToString())
        .addAnd("distance", distanceMeters.ToString())
        .addAnd("levels_completed", levelsCompleted.ToString())
        .addAnd("place", place.ToString());
  }
}
