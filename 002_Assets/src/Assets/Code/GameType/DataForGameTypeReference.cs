/*
 * ScriptableObject asset that wraps one game-type data object for referencing.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.GameType
{
    public class DataForGameTypeReference : ScriptableObject
    {
        [NotNull] public DataForGameType data;
    }
}
