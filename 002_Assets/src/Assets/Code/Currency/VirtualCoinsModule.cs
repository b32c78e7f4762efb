using System;
using System.Collections.Immutable;
using Assets.Code.Models;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Currency {
  /// <summary>The coins: their view, their flying transfer, and the packs of them the store sells.</summary>
  [Serializable]
  public class VirtualCoinsModule : VirtualCurrencyModule {
    [SerializeField, NotNull] VirtualCoinsIAP[] _iaps = new VirtualCoinsIAP[0];
    public VirtualCoinsIAP[] iaps => _iaps;

    public new class Init : VirtualCurrencyModule.Init {
      public readonly GameCoinsModel model;
      readonly VirtualCoinsModule backing;
      /// <summary>The packs of the currency the store sells.</summary>
      public ImmutableArray<VirtualCoinsIAP> iaps => backing.iaps.ToImmutableArray();

      public Init(
        VirtualCoinsModule backing, Transform viewParent, Transform transferBindingParent,
        IRxVal<bool> showPlusIcon, GameCoinsModel model
      ) : base(backing, viewParent, transferBindingParent, showPlusIcon, model, "coins") {
        this.backing = backing;
        this.model = model;
      }
    }
  }

  /// <summary>The premium currency: its view, its flying transfer, and the packs of it the store sells.</summary>
  [Serializable]
  public class VirtualPremiumCurrencyModule : VirtualCurrencyModule {
    [SerializeField, NotNull] VirtualPremiumCurrencyIAP[] _iaps = new VirtualPremiumCurrencyIAP[0];
    public VirtualPremiumCurrencyIAP[] iaps => _iaps;

    public new class Init : VirtualCurrencyModule.Init {
      public readonly PremiumCurrencyModel model;
      readonly VirtualPremiumCurrencyModule backing;
      /// <summary>The packs of the currency the store sells.</summary>
      public VirtualPremiumCurrencyIAP[] iaps => backing.iaps;

      public Init(
        VirtualPremiumCurrencyModule backing, Transform viewParent, Transform transferBindingParent,
        IRxVal<bool> showPlusIcon, PremiumCurrencyModel model
      ) : base(backing, viewParent, transferBindingParent, showPlusIcon, model, "premium currency") {
        this.backing = backing;
        this.model = model;
      }
    }
  }
}
