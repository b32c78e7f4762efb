/*
 * Asset, created from the Game menu, holding the prefabs for the mini-games screen and for its
 * small, large and world buttons.
 */
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  [CreateAssetMenu(menuName = "Game/Mini Games Data")]
  public class MiniGamesData : ScriptableObject {
    [SerializeField, NotNull] MiniGamesScreen _screenPrefab;
    public MiniGamesScreen screenPrefab => _screenPrefab;
    
    [SerializeField, NotNull] UIClickForwarder _buttonPrefabSmall;
    public UIClickForwarder buttonPrefabSmall => _buttonPrefabSmall;

    [SerializeField, NotNull] UIClickForwarder _buttonPrefabLarge;
    public UIClickForwarder buttonPrefabLarge => _buttonPrefabLarge;

    [SerializeField, NotNull] MiniGamesWorldButton _buttonPrefabWorld;
    public MiniGamesWorldButton buttonPrefabWorld => _buttonPrefabWorld;
  }

  /// <summary>
  /// Non-generic subclass so that an optional reference to this asset can be serialized in Unity
  /// fields.
  /// </summary>
  [System.Serializable]
  public class UnityOptionMiniGames : UnityOption<MiniGamesData> { }
}
