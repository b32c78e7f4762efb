/*
 * Validates an optional, serialized choice between a RalletecLegalGateBindingPrefab and
 * TlpLegalGates against two requirement flags. LegalGatesEither and LegalGatesOpt are concrete
 * subclasses of the generic UnityEither and UnityOption types. The validate method yields at most
 * one ErrorMsg: either for a present value on the wrong side, or for a missing value that one of
 * the flags requires.
 */
using System;
using System.Collections.Generic;
using Assets.modules.legal_gates;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.modules.legal_gates {
  [Serializable] public class LegalGatesEither : UnityEither<RalletecLegalGateBindingPrefab, TlpLegalGates> {
    public LegalGatesEither(Either<RalletecLegalGateBindingPrefab, TlpLegalGates> either) : base(either) { }
  }

  [Serializable] public class LegalGatesOpt : UnityOption<LegalGatesEither> {
    /// <summary>
    /// As an iterator, this runs nothing until the result is enumerated.
    /// </summary>
    public IEnumerable<ErrorMsg> validate(
      bool mustBeRalletecLegalGates, bool mustBeTlpLegalGates
    ) {
      LegalGatesEither legalGatesEither;
      if (value.valueOut(out legalGatesEither)) {
        // The error comes from the flag for the other side: Ralletec with mustBeTlpLegalGates set
        // fails, and so does Tlp with mustBeRalletecLegalGates set. With both flags set, any held
        // value fails.
        var ex = legalGatesEither.value.fold(
          ralletec => mustBeTlpLegalGates.opt(atw($"{nameof(RalletecLegalGateBindingPrefab)}")),
          tlp => mustBeRalletecLegalGates.opt(atw($"{nameof(TlpLegalGates)}"))
        );
        ErrorMsg ex2;
        if (ex.valueOut(out ex2)) yield return ex2;
      }
      else {
        // The Ralletec requirement is checked first, so if both flags are set only its error is
        // reported.
        if (mustBeRalletecLegalGates) {
          yield return new ErrorMsg($"{nameof(LegalGatesOpt)} is None, but it must hold {nameof(RalletecLegalGateBindingPrefab)}");
        } else if (mustBeTlpLegalGates) {
          yield return new ErrorMsg($"{nameof(LegalGatesOpt)} is None, but it must hold {nameof(TlpLegalGates)}");
        }
      }
    }

    /// <summary>
    /// Unlike the None errors, the wrong-side error passes logError: true.
    /// </summary>
    static ErrorMsg atw(string shouldHold) =>
      new ErrorMsg($"{nameof(LegalGatesOpt)} holds incorrect either value, should hold {shouldHold}", null, logError: true);
  }
}
