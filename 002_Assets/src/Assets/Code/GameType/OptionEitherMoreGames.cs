/*
 * Wraps an Either of the two more-games screen types, and an optional one, in concrete subclasses
 * that fix the type arguments so Unity can store them as serialized fields.
 */
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.GameType {
  [Serializable] public class EitherMoreGames : UnityEither<Screens.MoreGames.RGMoreGamesManagerPrefab, 
    Screens.MoreGames.LORVARELMoreGamesScreen> {
    public EitherMoreGames(Either<Screens.MoreGames.RGMoreGamesManagerPrefab,
      Screens.MoreGames.LORVARELMoreGamesScreen> either) : base(either) { }
  }
  
  /// <summary>
  /// Holds either nothing or one EitherMoreGames.
  /// </summary>
  [Serializable] public class OptionEitherMoreGames : UnityOption<EitherMoreGames> {
    public OptionEitherMoreGames(Option<EitherMoreGames> value) : base(value) { }
  }
}
