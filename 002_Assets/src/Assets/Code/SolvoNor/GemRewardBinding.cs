using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using Assets.Code.Models;
using UnityEngine;
using AdvancedInspector;
using JetBrains.Annotations;

namespace Assets.Code.SolvoNor
{
  /// <summary>
  /// Enabled gems are kept in a static tracker. Whether a gem was collected is stored per world,
  /// level and gem id.
  /// </summary>
  public class GemRewardBinding : MonoBehaviour, IMB_OnEnable, IMB_OnDisable
  {
    [SerializeField, Help(HelpType.Info, "Ids in the level starts from 0. For example if you want to set 2 gems in the level, then for the first one assign id = 0, and for the second one id = 1")] private uint _id;
    public uint id => _id;

    public static readonly ActiveInstanceTracker<GemRewardBinding> instanceTracker =
      new ActiveInstanceTracker<GemRewardBinding>();

    public void OnEnable()
    {
      instanceTracker.onEnable(this);
    }

    public void OnDisable()
    {
      instanceTracker.onDisable(this);
    }

    // Can't have destructor here because we are currently implementing
    // ActiveInstanceTracker in Gem, and Gem is sometimes in inactive state
    // (collected) while we still need to keep storing it inside an instanceTracker.

    // This must be initialized per gem instance, with correct levelId and worldId
    // and with onCollected lamda that will be executed if gem is collected
    // Can't do all of this in constructor, because in the game we load levels from the addressable
    public void init(Either<ExtraLevelId, LevelId> levelId, WorldId worldId, Action onGemCollected)
    {
      // Extra levels use their prefKey and regular levels their numeric value. World 3, level 12,
      // gem 1 gives "gem-collected|3|12|1".
      var levelIdStr = levelId.fold(a => a.prefKey, a => a.value.ToString());
      var pref = gemWasCollectedInLevel(worldId, levelIdStr, _id);
      // Deactivate gameObject if this gem was already collected in this level
      gameObject.SetActive(!pref.value);
      // Until init runs, collectedData is None and collect() does nothing.
      collectedData = new CollectData(pref, onGemCollected).some();
    }

    private Option<CollectData> collectedData = Option<CollectData>.None;

    [PublicAPI]
    public void collect()
    {
      foreach (var data in collectedData)
      {
        var pref = data.pref;
        // The callback runs only on the first collection. The stored flag then stays true, so
        // later calls, including in later sessions, do nothing.
        if (!pref.value)
        {
          pref.value = true;
          data.onCollected();
        }
      }
    }

    private struct CollectData : IEquatable<CollectData>
    {
      public readonly PrefVal<bool> pref;
      public readonly Action onCollected;

      public CollectData(PrefVal<bool> pref, Action onCollected)
      {
        this.pref = pref;
        this.onCollected = onCollected;
      }

      public override string ToString() =>
        "CollectData(pref: " + pref + ", onCollected: " + onCollected + ")";

      public override int GetHashCode()
      {
        unchecked
        {
          var hash = 0;
          // Combines both fields with the factor 397. A null field adds 0.
          hash = (hash * 397) ^ (pref == null ? 0 : pref.GetHashCode());
          hash = (hash * 397) ^ (onCollected == null ? 0 : onCollected.GetHashCode());
          return hash;
        }
      }

      public bool Equals(CollectData other) =>
        pref.Equals(other.pref) && onCollected.Equals(other.onCollected);

      public override bool Equals(object obj)
      {
        if (obj == null) return false;
        return obj is CollectData && Equals((CollectData) obj);
      }

      public static bool operator ==(CollectData left, CollectData right) => left.Equals(right);
      public static bool operator !=(CollectData left, CollectData right) => !left.Equals(right);
    }

    /// <summary>
    /// One PrefVal per key, shared by every instance. Gems with the same world, level and id share
    /// one flag.
    /// </summary>
    private static readonly Dictionary<string, PrefVal<bool>> cachedGemsCollectedInLevelPrefs =
      new Dictionary<string, PrefVal<bool>>();

    private static string gemsCollectedInLevelKey(WorldId worldId, string levelId, uint gemId)
      => $"gem-collected|{worldId.value}|{levelId}|{gemId}";

    public static PrefVal<bool> gemWasCollectedInLevel(WorldId worldId, string levelId, uint gemId)
      => cachedGemsCollectedInLevelPrefs.getOrUpdate(
        gemsCollectedInLevelKey(worldId, levelId, gemId),
        () => PrefVal.player.boolean(gemsCollectedInLevelKey(worldId, levelId, gemId), false)
      );
  }
}
