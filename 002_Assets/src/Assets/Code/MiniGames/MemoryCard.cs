/*
 * Holds one memory-game card's toggle and car spawn point, and fires its configured event lists
 * when other code reports a match or a mismatch.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.validations;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.MiniGames {
  public sealed class MemoryCard : MonoBehaviour {
    [SerializeField, NotNull] TwoStateToggleable _toggleable;
    public TwoStateToggleable toggleable => _toggleable;

    /// <summary>
    /// FormerlySerializedAs keeps references saved under the old field name when existing scenes
    /// and prefabs load.
    /// </summary>
    [SerializeField, NotNull, FormerlySerializedAs("_carTransform")] Transform _spawnCarInto;
    public Transform spawnCarInto => _spawnCarInto;

    [SerializeField, NotNull, CreateDerived, Help(HelpType.Info, "Emitted when this card is matched with other card of same type.")]
    CodeEvent[] _onMatch = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived, Help(HelpType.Info, "Emitted when this card is mismatched with a card of other type.")]
    CodeEvent[] _onMismatch = CodeEvent.empty;

    public void onMatch() => _onMatch.invoke();
    public void onMismatch() => _onMismatch.invoke();
  }
}
