  /*
   * Keeps the serialized block types in a Unity asset and exposes them as a non-empty immutable
   * array, built on first read.
   */
  using System.Collections.Immutable;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/All Block Types")]
  public class AllBlockTypes : ScriptableObject {
    [SerializeField] [NotNull] [NonEmpty] BlockType[] _blockTypes;
    /// <summary>
    /// Stays none until blockTypes is first read; after that, reads return this stored value
    /// without converting the serialized array again.
    /// </summary>
    Option<NonEmpty<ImmutableArray<BlockType>>> __blockTypes = F.none_;
    public NonEmpty<ImmutableArray<BlockType>> blockTypes =>
      (__blockTypes = __blockTypes.isSome
        ? __blockTypes
        : _blockTypes.ToImmutableArray().toNonEmpty()
      ).__unsafeGetValue;
  }
}
