/*
 * Serializable TagPrefab wrapper typed to CurrencyTransferBinding, so Unity can store it.
 */
using System;
using com.beltelor.TLPLib.Data;
using UnityEngine;

namespace Assets.Code.Currency {
  [Serializable]
  public class CurrencyTransferBindingPrefab : TagPrefab<CurrencyTransferBinding> { }
}
