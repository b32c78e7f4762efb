using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.legal_gates {
  /// <summary>The asset that says which legal gates the game shows at its first start.</summary>
  [CreateAssetMenu]
  public class LegalGatesOptSO : ScriptableObject {
#pragma warning disable 649
    [SerializeField, NotNull] LegalGatesOpt _legalGatesOpt;
#pragma warning restore 649

    public LegalGatesOpt legalGatesOpt => _legalGatesOpt;
  }
}
