using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.modules.puzzle {
  [CreateAssetMenu]
  public class PuzzleBox : ScriptableObject {
    [NotNull] public Texture texture;
    [SerializeField][NotNull] UnityOptionULong _seed;
    /// <summary>
    /// FormerlySerializedAs keeps values saved under the old names; removing these attributes would
    /// reset existing assets' grid sizes to zero.
    /// </summary>
    [FormerlySerializedAs("puzzleWidth")] public int puzzleColumnCount;
    [FormerlySerializedAs("puzzleHeight")] public int puzzleRowCount;

    /// <summary>
    /// How tall (y axis) the box is going to be in 3d space.
    /// </summary>
    public float puzzleWorldHeight;
    
    /// <summary>
    /// An unset serialized seed comes back as an empty Option rather than a default number.
    /// </summary>
    public Option<ulong> seed => (UnityOption<ulong>) _seed;
  }
}
