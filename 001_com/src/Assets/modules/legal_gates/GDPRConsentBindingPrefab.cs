/*
 * Serializable, memberless subclass closing TagPrefab over GDPRConsentBinding.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace Assets.modules.legal_gates {
  [Serializable]
  public class GDPRConsentBindingPrefab : TagPrefab<GDPRConsentBinding> { }
}
