/*
 * Firebase event named Agreement that records which legal info panel type was opened; the type is
 * fixed at construction and kept in a private field.
 */
using Assets.modules.legal_gates;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Init {
  public partial class AE_UserOpenedAgreement : IFirebaseEvent {
    private readonly RalletecLegalInfoBinding.InfoPanel.PanelType agreementType;

    public string eventName { get { return "Agreement"; } }

    public AE_UserOpenedAgreement(RalletecLegalInfoBinding.InfoPanel.PanelType agreementType) {
      this.agreementType = agreementType;
    }
  }
}
