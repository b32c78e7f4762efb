/*
 * Holds the serialized Ferr2D_Path polylines of puzzle parts on a component, with an inspector
 * help note on how to draw them, and exposes them as a non-empty immutable array.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.puzzle {
  [AdvancedInspector.Help(AdvancedInspector.HelpType.Warning, AdvancedInspector.HelpPosition.After,
    "Green line shows puzzle part edge.\n" +
    "Red line shows actual polyline of a puzzle part.\n" +
    "Blue lines shows bounding box of a polyline. Polyline should not go outside it, otherwise it might intersect with other puzzle parts.\n" +
    "Polyline must start at (0, 0) and end at (100, 0).\n" +
    "Once you're done with your polyline Apply prefab.")]
  public class PuzzlePolylinesBinding : MonoBehaviour {
    [SerializeField][NotNull][NonEmpty][FormerlySerializedAs("polylines")] Ferr2D_Path[] _polylines;
    /// <summary>
    /// Builds a new immutable array on every read, then unwraps the non-empty conversion with get.
    /// </summary>
    public NonEmpty<ImmutableArray<Ferr2D_Path>> polylines => 
      _polylines.ToImmutableArray().toNonEmpty().get;
  }
}
