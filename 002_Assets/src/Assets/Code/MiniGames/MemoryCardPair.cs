/*
 * Serializable pair of memory cards, filled in from the inspector or from code.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  [Serializable]
  public sealed class MemoryCardPair {
    /// <summary>
    /// Both parts must be assigned, as their NotNull attributes state.
    /// </summary>
    [SerializeField, NotNull] MemoryCard _firstPart;
    [SerializeField, NotNull] MemoryCard _secondPart;
    public MemoryCard firstPart => _firstPart;
    public MemoryCard secondPart => _secondPart;

    // For editor
    public MemoryCardPair() {}

    public MemoryCardPair(MemoryCard firstPart, MemoryCard secondPart) {
      _firstPart = firstPart;
      _secondPart = secondPart;
    }
  }
}
