/*
 * Combines each world's reactive completed-level count into one reactive total, the sum across all
 * worlds.
 */
using System.Linq;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Models {
  public static class WorldModelExts {
    public static IRxVal<int> totalLevelsCompleted (
      this ImmutableArray<WorldModel> wmodels
    ) => wmodels.Select(worldModel => worldModel.levelsCompleted).traverse(levels => levels.Sum());
  }
}
