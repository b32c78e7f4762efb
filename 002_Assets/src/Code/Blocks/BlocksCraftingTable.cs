/*
 * Looks up what two craftable block types combine into, using a recipe list set in the inspector.
 * Each recipe matches its pair of inputs in either order. A match yields the result type plus an
 * optional particle effect that can be spawned at the craft position.
 * lookupFirstValidCraftingCombination checks the recipes in array order and returns the first
 * match, or none when nothing matches.
 */
using System;
using AdvancedInspector;
using GenerationAttributes;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Code.Blocks {
  /**
   * Defines a table of all the possible crafting permutations.
   * It's fully symmetric, so no need to define the mirror cases apart from the insides of the array.
   */
  [CreateAssetMenu(menuName = "Minecraft/Block Crafting Table")]
  public class BlocksCraftingTable : ScriptableObject {
    /// <summary>
    /// Order matters: if two recipes match the same pair, the earlier one wins.
    /// </summary>
    [SerializeField] CraftingType[] _crafting;

    /// <summary>
    /// Outcome of a matched recipe; equality and hashing cover both the result type and the
    /// optional effect.
    /// </summary>
    public struct CraftingCombinationResult : IEquatable<CraftingCombinationResult> {
      public readonly BlockType resultingBlockType;
      public readonly Option<ParticleSystem> craftVfx;
      
      /// <summary>
      /// Spawns one unparented instance with no rotation when an effect is set; does nothing when
      /// the option is empty.
      /// </summary>
      public void spawnVfx(Vector3 craftPosition) {
        foreach (var c in craftVfx) Instantiate(c, craftPosition, Quaternion.identity);
      }

      public CraftingCombinationResult(BlockType resultingBlockType, Option<UnityEngine.ParticleSystem> craftVfx) {
        this.resultingBlockType = resultingBlockType;
        this.craftVfx = craftVfx;
      }

      public override string ToString() {
        return $"{nameof(CraftingCombinationResult)}(resultingBlockType: {resultingBlockType}, craftVfx: {craftVfx})";
      }

      public bool Equals(CraftingCombinationResult other) {
        return Equals(resultingBlockType, other.resultingBlockType) && craftVfx.Equals(other.craftVfx);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is CraftingCombinationResult && Equals((CraftingCombinationResult) obj);
      }

      public override int GetHashCode() {
        unchecked {
          var hashCode = (resultingBlockType != null ? resultingBlockType.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ craftVfx.GetHashCode();
          return hashCode;
        }
      }

      public static bool operator ==(CraftingCombinationResult left, CraftingCombinationResult right) {
        return left.Equals(right);
      }

      public static bool operator !=(CraftingCombinationResult left, CraftingCombinationResult right) {
        return !left.Equals(right);
      }
    }

    /// <summary>
    /// One recipe row edited in the inspector; the two inputs must be craftable types, while the
    /// result may be any block type.
    /// </summary>
    [Serializable]
    public struct CraftingType : IEquatable<CraftingType> {
      [SerializeField, NotNull] BlockTypeCraftable _first;
      public BlockTypeCraftable first => _first;
      [SerializeField, NotNull] BlockTypeCraftable _second;
      public BlockTypeCraftable second => _second;
      [SerializeField, NotNull] BlockType _result;
      public BlockType result => _result;
      [SerializeField, NotNull, CreateDerived]
      UnityOptionParticleSystem onCraftVfx;

      /// <summary>
      /// With first=A and second=B, lookup(A, B) and lookup(B, A) both succeed, while lookup(A, A)
      /// fails unless both inputs are A.
      /// </summary>
      public Option<CraftingCombinationResult> lookup(BlockTypeCraftable a, BlockTypeCraftable b) {
        return ((first == a && second == b) || (first == b && second == a))
          ? F.some(new CraftingCombinationResult(_result, onCraftVfx))
          : F.none<CraftingCombinationResult>();
      }

      /// <summary>
      /// Uses Unity's boolean conversion, so a null or destroyed asset prints as a placeholder
      /// instead of throwing.
      /// </summary>
      static string name(BlockType t) => !t ? "__none__" : t.name;
      public override string ToString() => $"{name(_first)} + {name(_second)} = {name(_result)}";

      public CraftingType(BlockTypeCraftable _first, BlockTypeCraftable _second, BlockType _result, 
        UnityOptionParticleSystem onCraftVfx
      ) {
        this._first = _first;
        this._second = _second;
        this._result = _result;
        this.onCraftVfx = onCraftVfx;
      }

      /// <summary>
      /// Mixes the four fields by multiplying by 397 and xoring, with null counting as 0. This
      /// matches Equals, which compares the same four fields.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hashCode = (_first != null ? _first.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (_second != null ? _second.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (_result != null ? _result.GetHashCode() : 0);
          hashCode = (hashCode * 397) ^ (onCraftVfx != null ? onCraftVfx.GetHashCode() : 0);
          return hashCode;
        }
      }

      public bool Equals(CraftingType other) {
        return Equals(_first, other._first) && Equals(_second, other._second) && Equals(_result, other._result)
               && Equals(onCraftVfx, other.onCraftVfx);
      }

      public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        return obj is CraftingType && Equals((CraftingType) obj);
      }

      public static bool operator ==(CraftingType left, CraftingType right) {
        return left.Equals(right);
      }

      public static bool operator !=(CraftingType left, CraftingType right) {
        return !left.Equals(right);
      }
    }

    /// <summary>
    /// Returns the first Some that lookup produces; an empty array, or no matching recipe, gives
    /// none.
    /// </summary>
    public Option<CraftingCombinationResult> lookupFirstValidCraftingCombination(
      BlockTypeCraftable first, BlockTypeCraftable second
    ) => _crafting.collectFirst(recipe => recipe.lookup(first, second));
  }

  /// <summary>
  /// Non-generic subclass of UnityOption&lt;ParticleSystem&gt;, used as the serialized type of a
  /// recipe's optional effect.
  /// </summary>
  [Serializable]
  public class UnityOptionParticleSystem : UnityOption<UnityEngine.ParticleSystem> { }
}
