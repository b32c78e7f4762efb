/*
 * Holds inspector-set data for a background: code events for leaving the play screen and for
 * showing it, plus an optional static background object, all exposed through read-only properties.
 */
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.unity_serialization;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class BackgroundBinding : MonoBehaviour {
    /// <summary>
    /// Defaults to CodeEvent.empty, so the array is not null when nothing is assigned in the
    /// inspector.
    /// </summary>
    [SerializeField, CreateDerived, NotNull] private CodeEvent[] _outOfPlayScreen = CodeEvent.empty;
    public CodeEvent[] outOfPlayScreen => _outOfPlayScreen;
    [SerializeField, CreateDerived, NotNull] private CodeEvent[] _onPlayScreen = CodeEvent.empty;
    public CodeEvent[] onPlayScreen => _onPlayScreen;
    
    [SerializeField, Help(HelpType.Info, "If set, a single sprite is generated (from this gameobject) and put in the scene for optimization, after that the gameobject is disabled.")]
    private UnityOptionGameObject _staticBackground;
    public UnityOptionGameObject staticBackground => _staticBackground;
  }
}
