/*
 * Defines analytics events that each store the values given to their constructor in readonly
 * fields and turn them into a parameter dictionary when asked. Most implement IFirebaseEvent: an
 * event name plus firebaseParams, which starts from FirebaseEvent.createEmptyParams and chains
 * addAnd calls, passing string values through firebaseParam with Trim.High. Several families share
 * parameter building through inheritance: mini-game events extend the counter built in
 * AE_MiniGame, race events stack level label, alien and revive count, and both currency events
 * reuse the static AE_Currency helper. The last three classes also build a Google Analytics event
 * and a string-only Flurry dictionary from the same fields.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
    /// <summary>
    /// Records an alien choice on a level. The unlocked count is sent as a number, while most other
    /// counts in this file are sent as text.
    /// </summary>
    public class AE_Eltanix_AlienSelection : IFirebaseEvent {
        private readonly string levelLabel;
        private readonly string alienName;
        private readonly int unlockedAliensCount;

        public string eventName => "Alien_Selection";

        /// <summary>
        /// The count goes through toLong().firebaseParam() with no trim argument, so it stays
        /// numeric: 3 unlocked aliens arrive as the long 3, not the string "3".
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                FirebaseEvent.createEmptyParams()
                    .addAnd("LevelLabel", levelLabel.firebaseParam(FirebaseEvent.Trim.High))
                    .addAnd("AlienSelected", alienName.firebaseParam(FirebaseEvent.Trim.High))
                    .addAnd("UnlockedAliensCount", unlockedAliensCount.toLong().firebaseParam());
        }

        public AE_Eltanix_AlienSelection(string levelLabel, string alienName, int unlockedAliensCount) {
            this.levelLabel = levelLabel;
            this.alienName = alienName;
            this.unlockedAliensCount = unlockedAliensCount;
        }
    }

    /// <summary>
    /// Records which main menu button was tapped. The enum member's name is the reported value, so
    /// renaming a member changes the string sent to analytics.
    /// </summary>
    public class AE_MainMenu : IFirebaseEvent {
        private readonly Button button;

        public enum Button {
            CoinsView,
            PremiumCurrencyView,
            MiniGames,
            Play,
            Settings,
            Info,
            WatchVideo,
            GPGS,
            Achievements,
            LeaderboardTotalCoins,
            LeaderboardMaxCoins,
            Shop
        }

        public string eventName => "MainMenu";

        /// <summary>
        /// For example, AE_MainMenu(Button.Shop) sends UserTap = "Shop".
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                FirebaseEvent.createEmptyParams()
                    .addAnd("UserTap", button.ToString().firebaseParam(FirebaseEvent.Trim.High));
        }

        public AE_MainMenu(Button button) {
            this.button = button;
        }
    }

    public class AE_WorldSelection : IFirebaseEvent {
        public enum Button {
            World, MiniGames
        }

        public string eventName => "LevelSelection";

        private readonly Button button;
        private readonly Option<string> worldName;

        /// <summary>
        /// When worldName holds a value, that name is reported in place of the button. With None
        /// the enum name is used, so (World, None) sends "World" and (World, Some(name)) sends
        /// name.
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                FirebaseEvent.createEmptyParams()
                    .addAnd("UserTap", worldName.getOrElse(button.ToString()).firebaseParam(FirebaseEvent.Trim.High));
        }

        public AE_WorldSelection(Button button, Option<string> worldName) {
            this.button = button;
            this.worldName = worldName;
        }
    }

    /// <summary>
    /// Its name comes from AE_MiniGameStart, eventPrefix followed by "_Start". This class only adds
    /// BalloonCount to the counter set by AE_MiniGame.
    /// </summary>
    public class AE_BalloonPopStart : AE_MiniGameStart {
        private readonly uint balloonsToPop;

        public AE_BalloonPopStart(uint balloonsToPop, string eventPrefix, uint timesPlayed) 
            : base(eventPrefix, timesPlayed) {
            this.balloonsToPop = balloonsToPop;
        }

        /// <summary>
        /// Calls base first so the prefix counter is kept. The count is sent as its decimal text,
        /// so it arrives as a string and not a long.
        /// </summary>
        public override IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return base.firebaseParams().addAnd(
                "BalloonCount", balloonsToPop.ToString().firebaseParam(FirebaseEvent.Trim.High)
            );
        }
    }

    /// <summary>
    /// Counterpart to AE_BalloonPopStart under the "_Complete" name. It reports balloons actually
    /// popped under the key BalloonPop.
    /// </summary>
    public class AE_BalloonPopComplete : AE_MiniGameComplete {
        private readonly uint balloonsPopped;

        public AE_BalloonPopComplete(uint balloonsPopped, string eventPrefix, uint timesPlayed) : 
            base(eventPrefix, timesPlayed) {
            this.balloonsPopped = balloonsPopped;
        }

        public override IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return base.firebaseParams().addAnd(
                "BalloonPop", balloonsPopped.ToString().firebaseParam(FirebaseEvent.Trim.High)
            );
        }
    }

    /// <summary>
    /// For a prefix P the event name is "P_Start"; the parameters are those of AE_MiniGame.
    /// </summary>
    public class AE_MiniGameStart : AE_MiniGame {
        public override string eventName => $"{eventPrefix}_Start";
        public AE_MiniGameStart(string eventPrefix, uint timesPlayed) : base(eventPrefix, timesPlayed) { }
    }
    /// <summary>
    /// For a prefix P the event name is "P_Complete"; the parameters are those of AE_MiniGame.
    /// </summary>
    public class AE_MiniGameComplete : AE_MiniGame {
        public override string eventName => $"{eventPrefix}_Complete";
        public AE_MiniGameComplete(string eventPrefix, uint timesPlayed) : base(eventPrefix, timesPlayed) { }
    }

    /// <summary>
    /// Shared base for mini-game events. The same prefix builds both the subclass's event name and
    /// the counter key, which is why eventPrefix is protected.
    /// </summary>
    public abstract class AE_MiniGame : IFirebaseEvent {
        public abstract string eventName { get; }
        protected readonly string eventPrefix;
        private readonly uint timesPlayed;

        protected AE_MiniGame(string eventPrefix, uint timesPlayed) {
            this.eventPrefix = eventPrefix;
            this.timesPlayed = timesPlayed;
        }

        /// <summary>
        /// The key is the prefix with "Counter" appended and no separator: prefix "X" with
        /// timesPlayed 4 sends XCounter = "4". Overrides must start from base.firebaseParams() to
        /// keep this entry.
        /// </summary>
        public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                FirebaseEvent.createEmptyParams()
                    .addAnd($"{eventPrefix}Counter", timesPlayed.ToString().firebaseParam(FirebaseEvent.Trim.High));
        }
    }

    public class AE_Settings : IFirebaseEvent {
        public enum Type {
            Sound, Music
        }

        public string eventName => "Settings";

        private readonly Type type;
        private readonly bool enabled;

        /// <summary>
        /// The key is the enum name itself, so each event carries one entry. Turning music off
        /// sends Music = "Off"; turning sound on sends Sound = "On".
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                FirebaseEvent.createEmptyParams()
                    .addAnd(type.ToString(), (enabled ? "On" : "Off").firebaseParam(FirebaseEvent.Trim.High));
        }

        public AE_Settings(Type type, bool enabled) {
            this.type = type;
            this.enabled = enabled;
        }
    }

    public class AE_DailyRewards : IFirebaseEvent {
        public string eventName => "DailyReward_Claim";

        private readonly int dayCount;
        private readonly bool doubledWithAd;

        /// <summary>
        /// DayCount is sent as a long. RewardClaim is "DoubleUp" when the reward was doubled with
        /// an ad and "Claim" otherwise.
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                FirebaseEvent.createEmptyParams()
                    .addAnd("DayCount", dayCount.toLong().firebaseParam())
                    .addAnd("RewardClaim", (doubledWithAd ? "DoubleUp" : "Claim").firebaseParam(FirebaseEvent.Trim.High));
        }

        public AE_DailyRewards(int dayCount, bool doubledWithAd) {
            this.dayCount = dayCount;
            this.doubledWithAd = doubledWithAd;
        }
    }

    /// <summary>
    /// Builds the part of the dictionary shared by coin and premium currency events. Each call
    /// returns a new dictionary that the caller extends with ActionName.
    /// </summary>
    public static class AE_Currency {
        /// <summary>
        /// The sign of the sent value follows added: (true, 50) gives Source and "50", (false, 50)
        /// gives Sink and "-50". The value is sent as text, not as a number.
        /// </summary>
        public static IDictionary<string, OneOf<string, long, double>> firebaseParams(
            bool added, int currencyValue
        ) =>
            FirebaseEvent.createEmptyParams()
                .addAnd("TransactionType", (added ? "Source" : "Sink").firebaseParam(FirebaseEvent.Trim.High))
                .addAnd("CurrencyValue", $"{(added ? currencyValue : -currencyValue)}".firebaseParam(FirebaseEvent.Trim.High));
    }

    /// <summary>
    /// Coin transactions, tagged with the action that caused them.
    /// </summary>
    public class AE_Coins : IFirebaseEvent {
        public enum Action {
            WatchAd, DailyReward, MiniGameReward, RaceComplete, CoinPurchase, CarPart, RaceCompleteDoubleCoins,
            WorldPurchase
        }

        public string eventName => "Economy_Coins";

        private readonly bool added;
        private readonly int currencyValue;
        private readonly Action action;

        /// <summary>
        /// Spending 200 coins on a car part, AE_Coins(false, 200, CarPart), sends TransactionType
        /// "Sink", CurrencyValue "-200" and ActionName "CarPart".
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                AE_Currency.firebaseParams(added, currencyValue)
                    .addAnd("ActionName", action.ToString().firebaseParam(FirebaseEvent.Trim.High));
        }

        public AE_Coins(bool added, int currencyValue, Action action) {
            this.added = added;
            this.currencyValue = currencyValue;
            this.action = action;
        }
    }

    /// <summary>
    /// Same parameter layout as AE_Coins under its own event name. Action has a single member,
    /// PremiumCurrencyPurchase, which is what ActionName reports.
    /// </summary>
    public class AE_PremiumCurrency : IFirebaseEvent {
        public enum Action {
            PremiumCurrencyPurchase
        }

        public string eventName => "Economy_PremiumCurrency";

        private readonly bool added;
        private readonly int currencyValue;
        private readonly Action action;

        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                AE_Currency.firebaseParams(added, currencyValue)
                    .addAnd("ActionName", action.ToString().firebaseParam(FirebaseEvent.Trim.High));
        }

        public AE_PremiumCurrency(bool added, int currencyValue, Action action) {
            this.added = added;
            this.currencyValue = currencyValue;
            this.action = action;
        }
    }

    /// <summary>
    /// Root of the race events. Each subclass level adds one parameter on top of
    /// base.firebaseParams(), so deeper classes carry LevelLabel, then AlienSelect, then
    /// RevivesUsed.
    /// </summary>
    public abstract class AE_Eltanix_Race : IFirebaseEvent {
        public abstract string eventName { get; }
        private readonly string levelLabel;

        protected AE_Eltanix_Race(string levelLabel) {
            this.levelLabel = levelLabel;
        }

        public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                FirebaseEvent.createEmptyParams()
                    .addAnd("LevelLabel", levelLabel.firebaseParam(FirebaseEvent.Trim.High));
        }
    }

    /// <summary>
    /// Declares eventName abstract again so concrete race events must still supply their own name.
    /// </summary>
    public abstract class AE_Eltanix_RaceWithAlienSelect : AE_Eltanix_Race {
        private readonly string selectedAlien;
        public abstract override string eventName { get; }

        protected AE_Eltanix_RaceWithAlienSelect(string levelLabel, string selectedAlien) : base(levelLabel) {
            this.selectedAlien = selectedAlien;
        }

        /// <summary>
        /// Extends the LevelLabel dictionary from the base with the chosen alien.
        /// </summary>
        public override IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
            base.firebaseParams()
                .addAnd("AlienSelect", selectedAlien.firebaseParam(FirebaseEvent.Trim.High));
    }

    /// <summary>
    /// Adds the revive count, sent as text, on top of the level label and alien.
    /// </summary>
    public abstract class AE_Eltanix_RaceWithReviveCount : AE_Eltanix_RaceWithAlienSelect {
        private readonly uint revivesUsed;
        public abstract override string eventName { get; }

        protected AE_Eltanix_RaceWithReviveCount(uint revivesUsed, string levelLabel, string selectedAlien) 
                : base(levelLabel, selectedAlien) {
            this.revivesUsed = revivesUsed;
        }

        /// <summary>
        /// With 2 revives, level L and alien A, the result is LevelLabel L, AlienSelect A,
        /// RevivesUsed "2".
        /// </summary>
        public override IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
            base.firebaseParams()
                .addAnd("RevivesUsed", revivesUsed.ToString().firebaseParam(FirebaseEvent.Trim.High));
    }
    
    /// <summary>
    /// The race start carries only the level label, with no alien or revive count.
    /// </summary>
    public class AE_Eltanix_Race_Start : AE_Eltanix_Race {
        public override string eventName => "Race_Start";
        public AE_Eltanix_Race_Start(string levelLabel) : base(levelLabel) { }
    }

    /// <summary>
    /// Race completion carries the full race parameter set: level, alien and revives.
    /// </summary>
    public class AE_Eltanix_Complete : AE_Eltanix_RaceWithReviveCount {
        public override string eventName => "Race_Complete";
        public AE_Eltanix_Complete(uint revivesUsed, string levelLabel, string selectedAlien) : 
            base(revivesUsed, levelLabel, selectedAlien) { }
    }

    /// <summary>
    /// Same parameters as AE_Eltanix_Complete; only the event name differs.
    /// </summary>
    public class AE_Eltanix_RacePaused : AE_Eltanix_RaceWithReviveCount {
        public override string eventName => "Race_Pause";
        public AE_Eltanix_RacePaused(uint revivesUsed, string levelLabel, string selectedAlien) : 
            base(revivesUsed, levelLabel, selectedAlien) { }
    }

    /// <summary>
    /// Reports a world unlock attempt under the name Mission_Unlock. It gives the world, how it was
    /// unlocked and whether the attempt worked.
    /// </summary>
    public class AE_WorldUnlock : IFirebaseEvent {
        public string eventName => "Mission_Unlock";

        public enum Type { Gameplay, WatchAds, PurchasedWithCoins, PurchasedWithMoney, UnlockEverything }

        private readonly string worldName;
        private readonly Type unlockedBy;
        private readonly bool succesful;

        /// <summary>
        /// Unlock_Mode is the enum name, for example "WatchAds". Unlock_Status is "Successful" or
        /// "Unsuccessful" from the flag.
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return
                FirebaseEvent.createEmptyParams()
                    .addAnd("Map_Name", worldName.firebaseParam(FirebaseEvent.Trim.High))
                    .addAnd("Unlock_Mode", unlockedBy.ToString().firebaseParam(FirebaseEvent.Trim.High))
                    .addAnd("Unlock_Status", (succesful ? "Successful" : "Unsuccessful").firebaseParam(FirebaseEvent.Trim.High));
        }

        public AE_WorldUnlock(string worldName, Type unlockedBy, bool succesful) {
            this.worldName = worldName;
            this.unlockedBy = unlockedBy;
            this.succesful = succesful;
        }
    }

    /// <summary> IAP Product purchase events. </summary>
    public class AE_IAPPurchase : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
        /// <summary>
        /// Public readonly fields, read by all three output methods: GA, Firebase and Flurry.
        /// </summary>
        public readonly string analyticsId;
        public readonly bool success;
        public string eventName => "iap_purchase";

        public AE_IAPPurchase(string analyticsId, bool success) {
            this.analyticsId = analyticsId;
            this.success = success;
        }

        /// <summary>
        /// Passes the event name, "success" or "failure", and the analytics id to GAEvent.
        /// </summary>
        public GAEvent toGA() {
            return new GAEvent(eventName, success ? "success" : "failure", analyticsId);
        }

        /// <summary>
        /// success is sent as bool.ToString(), so "True" or "False". These differ in wording and
        /// case from the lowercase strings in toGA.
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return FirebaseEvent.createEmptyParams()
                .addAnd("id", analyticsId.firebaseParam(FirebaseEvent.Trim.High))
                .addAnd("success", success.ToString().firebaseParam(FirebaseEvent.Trim.High));
        }

        /// <summary>
        /// The Flurry values are plain strings with no firebaseParam trimming applied.
        /// </summary>
        public IDictionary<string, string> flurryParams() {
            return FlurryEvent.createEmptyParams()
                .addAnd("id", analyticsId)
                .addAnd("success", success.ToString());
        }
    }

    /// <summary>
    /// Reports a rewarded video watched for a world, sending the world name to GA, Firebase and
    /// Flurry.
    /// </summary>
    public class AE_RVWatchedForWorld : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
        public readonly string worldName;
        public string eventName => "rv_watched_for_world";

        public AE_RVWatchedForWorld(string worldName) {
            this.worldName = worldName;
        }

        public GAEvent toGA() {
            // This event has no outcome or action value, so the middle GAEvent argument is null
            // and the world name goes last.
            return new GAEvent(eventName, null, worldName);
        }

        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return FirebaseEvent.createEmptyParams()
                .addAnd("world_name", worldName.firebaseParam(FirebaseEvent.Trim.High));
        }

        public IDictionary<string, string> flurryParams() {
            return FlurryEvent.createEmptyParams()
                .addAnd("world_name", worldName);
        }
    }

    /// <summary>
    /// A general event whose action and label strings are passed unchanged to all three analytics
    /// outputs.
    /// </summary>
    public class AE_OnTrigger : IConvertableToGAEvent, IFirebaseEvent, IFlurryEvent {
        public readonly string action, label;
        public string eventName => "on_trigger";

        public AE_OnTrigger(string action, string label) {
            this.action = action;
            this.label = label;
        }

        public GAEvent toGA() {
            // The action and label fill the two GAEvent slots after the event name, in that order.
            return new GAEvent(eventName, action, label);
        }

        /// <summary>
        /// Both strings are trimmed with Trim.High for Firebase. Flurry receives them untrimmed.
        /// </summary>
        public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
            return FirebaseEvent.createEmptyParams()
                .addAnd("action", action.firebaseParam(FirebaseEvent.Trim.High))
                .addAnd("label", label.firebaseParam(FirebaseEvent.Trim.High));
        }

        public IDictionary<string, string> flurryParams() {
            return FlurryEvent.createEmptyParams()
                .addAnd("action", action)
                .addAnd("label", label);
        }
    }
}
