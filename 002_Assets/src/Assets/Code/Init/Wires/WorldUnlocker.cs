using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Models;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init.Wires {
  /// <summary>
  /// The weekly world unlock: a week after the last one (or after the first start), the next
  /// locked world opens for good.
  /// </summary>
  public static class WorldUnlocker {
    static readonly TimeSpan UNLOCK_EVERY = TimeSpan.FromDays(7);

    static readonly PrefVal<DateTime> lastUnlock =
      PrefVal.player.dateTime("weekly-world-unlock-last", DateTime.Now);

    static Option<WorldModel> nextLockedWorld(ImmutableArray<WorldModel> wModels) =>
      F.opt(wModels.FirstOrDefault(w => !w.isUnlocked.value));

    static DateTime nextUnlockAt => lastUnlock.value + UNLOCK_EVERY;

    public static void unlockWorldIfNeeded(ImmutableArray<WorldModel> wModels) {
      if (DateTime.Now < nextUnlockAt) return;
      foreach (var world in nextLockedWorld(wModels)) {
        world.unlockPermanently();
        lastUnlock.value = DateTime.Now;
      }
    }

    /// <summary>When the next world unlocks and which one; none when every world is open.</summary>
    public static Option<Tpl<DateTime, WorldModel>> needNotification(ImmutableArray<WorldModel> wModels) =>
      nextLockedWorld(wModels).map(world => F.t(nextUnlockAt, world));
  }
}
