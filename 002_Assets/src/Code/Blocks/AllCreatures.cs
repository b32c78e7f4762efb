  /*
   * Keeps the serialized creature prefabs in a Unity asset and exposes them as a non-empty
   * immutable array, built on first read.
   */
  using System.Collections.Immutable;
using com.beltelor.TLPLib.Collection;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;

namespace Code.Blocks {
  [CreateAssetMenu(menuName = "Minecraft/All Creatures")]
  public class AllCreatures : ScriptableObject {
    [SerializeField] [NotNull] [NonEmpty] Creature[] _creaturePrefabs;
    Option<NonEmpty<ImmutableArray<Creature>>> __creaturePrefabs = F.none_;
    public NonEmpty<ImmutableArray<Creature>> creaturePrefabs =>
      (__creaturePrefabs = __creaturePrefabs.isNone
        ? _creaturePrefabs.ToImmutableArray().toNonEmpty()
        : __creaturePrefabs
      ).__unsafeGetValue;
  }
}
