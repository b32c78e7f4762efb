/*
 * Pairs a mini-game select button with a scene reference; concrete subclasses fix the reference
 * type so Unity's serializer accepts it.
 */
using System;
using com.beltelor.TLPLib.Data;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  [Serializable]
  public abstract class MiniGameButtonWithRuntimeSceneRef<A> where A : RuntimeSceneRef {
    [SerializeField, NotNull] MiniGameSelectButton _button;
    public MiniGameSelectButton button => _button;

    [SerializeField, NotNull] A _sceneRef;
    public A sceneRef => _sceneRef;
  }
}
