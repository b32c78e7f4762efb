/*
 * Serializable TagPrefab wrapper typed to CoinCollectedAnimation, so Unity can store it.
 */
using System;
using com.beltelor.TLPLib.Data;

namespace Assets.Code.Currency {
  [Serializable]
  public class CoinCollectedAnimationPrefab : TagPrefab<CoinCollectedAnimation> {}
}
