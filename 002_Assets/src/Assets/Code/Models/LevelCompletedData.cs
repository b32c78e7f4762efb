using System;

namespace Assets.Code.Models {
  /// <summary>How a level ended for the player.</summary>
  public enum LevelState : byte { won, lost }

  public static class LevelStateExts {
    public static bool isWon(this LevelState state) => state == LevelState.won;
  }

  /// <summary>What every level reports when it ends: won or lost, how long it took and how far the car got.</summary>
  public sealed class LevelCompletedCommonData {
    public readonly LevelState state;
    /// <summary>In seconds.</summary>
    public readonly float time;
    /// <summary>In meters.</summary>
    public readonly float distance;

    public LevelCompletedCommonData(LevelState state, float time, float distance) {
      this.state = state;
      this.time = time;
      this.distance = distance;
    }

    public override string ToString() =>
      $"{nameof(LevelCompletedCommonData)}({nameof(state)}: {state}, {nameof(time)}: {time}, {nameof(distance)}: {distance})";
  }

  /// <summary>A level of a game without coins.</summary>
  public sealed class LevelCompletedNormalData {
    public readonly LevelCompletedCommonData commonData;

    public LevelCompletedNormalData(LevelCompletedCommonData commonData) { this.commonData = commonData; }

    public override string ToString() => $"{nameof(LevelCompletedNormalData)}({commonData})";
  }

  /// <summary>A level of the car game.</summary>
  public sealed class LevelCompletedFkrData {
    public readonly LevelCompletedNormalData levelCompleteData;

    public LevelCompletedFkrData(LevelCompletedNormalData levelCompleteData) { this.levelCompleteData = levelCompleteData; }

    public override string ToString() => $"{nameof(LevelCompletedFkrData)}({levelCompleteData})";
  }

  /// <summary>A race: the level and the place the player finished in.</summary>
  public sealed class LevelCompletedRcData {
    public readonly LevelCompletedFkrData fkrData;
    public readonly FinishData finishPlace;

    public LevelCompletedRcData(LevelCompletedFkrData fkrData, FinishData finishPlace) {
      this.fkrData = fkrData;
      this.finishPlace = finishPlace;
    }

    public override string ToString() => $"{nameof(LevelCompletedRcData)}({fkrData}, {nameof(finishPlace)}: {finishPlace})";
  }

  /// <summary>A race of the weapons game: also the gems picked up, and whether it was a runner level.</summary>
  public sealed class LevelCompletedSolvonorData {
    public readonly LevelCompletedRcData rcData;
    public readonly uint gemsCollected;
    public readonly bool levelWasRunner;

    public LevelCompletedSolvonorData(LevelCompletedRcData rcData, uint gemsCollected, bool levelWasRunner) {
      this.rcData = rcData;
      this.gemsCollected = gemsCollected;
      this.levelWasRunner = levelWasRunner;
    }

    public override string ToString() =>
      $"{nameof(LevelCompletedSolvonorData)}({rcData}, {nameof(gemsCollected)}: {gemsCollected}, {nameof(levelWasRunner)}: {levelWasRunner})";
  }

  /// <summary>A level of the advanced (stunt) game.</summary>
  public sealed class LevelCompletedAdvancedData {
    public readonly LevelCompletedNormalData levelCompleteData;

    public override string ToString() => $"{nameof(LevelCompletedAdvancedData)}({levelCompleteData})";
  }
}
