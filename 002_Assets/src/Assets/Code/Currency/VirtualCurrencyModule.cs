/*
 * Holds the serialized assets for one virtual currency (sprite, view prefab, transfer binding
 * prefab, collect sound) and, through the nested abstract Init, turns them into runtime objects.
 * Init copies the sprite, registers debug console commands that change the currency model, and
 * prepares a pool of sprite images plus two lazily built parts: the currency view and the transfer
 * binding. The binding depends on the view's icon transform, so building it also builds the view.
 */
using System;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Pools;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using Assets.modules.module_sounds;
using Assets.Code.Models;
using Assets.Code.Utils;

namespace Assets.Code.Currency {
  [Serializable]
  public class VirtualCurrencyModule {
    [SerializeField, NotNull] private Sprite _currencySprite;
    [SerializeField, NotNull] protected GameCurrencyView _currencyView;
    [SerializeField, NotNull] protected CurrencyTransferBindingPrefab _currencyTransferBindingPrefab;
    [SerializeField, NotNull] private SoundInfo _collectSound;

    public Sprite currencySprite { get { return _currencySprite; } }

    public abstract class Init {
      private readonly VirtualCurrencyModule backing;
      public readonly IRxVal<bool> showPlusIcon;
      public SoundInfo collectSound { get { return backing._collectSound; } }
      public readonly LazyVal<GameCurrencyView.Init> view;
      public readonly LazyVal<CurrencyTransferBinding.Init> transferBinding;
      public readonly GameObjectPool<GameObject> pool;
      public readonly Sprite currencySprite;

      protected Init(
        VirtualCurrencyModule backing, 
        Transform viewParent, 
        Transform transferBindingParent, 
        IRxVal<bool> showPlusIcon, 
        CurrencyModel currencyModel,
        string currencyName
      ) {
        this.backing = backing;
        this.showPlusIcon = showPlusIcon;
        currencySprite = backing._currencySprite;

        // Each constructed Init adds its own handler. When the console opens, the commands shift
        // currencyModel.value by 2500 either way, e.g. 1000 becomes 3500 or -1500, and nothing
        // here clamps the result.
        DConsole.instance.onShow += dc => {
          var reg = dc.registrarFor("FKRsStateModel");;
          reg.register($"Add {currencyName} currency", () => currencyModel.value += 2500);
          reg.register($"Remove {currencyName} currency", () => currencyModel.value -= 2500);
        };

         // The view prefab is cloned under viewParent only on first access, and it is bound to
         // currencyModel.rx so it follows the value.
         view = F.lazy(
           () => new GameCurrencyView.Init(
             backing._currencyView.clone(parent: viewParent), 
             currencyModel.rx,
             showPlusIcon,
             backing._currencySprite
           )
         );

         // Pooled items are bare objects whose only added component is a UI Image with the
         // currency sprite, with aspect ratio preserved.
         pool = GameObjectPool.fromInit(GameObjectPool.Init<GameObject>.withReparenting(
           $"Currency {"GameObjectPool"}",  () => {
             var monetaryUnit = new GameObject("Monetary unit");
             var img = monetaryUnit.AddComponent<UnityEngine.UI.Image>();
             img.sprite = backing._currencySprite;
             img.preserveAspect = true;
             return monetaryUnit;
           }
         ));

         transferBinding = F.lazy(
           () => {
             var tr = backing._currencyTransferBindingPrefab.prefab.clone(parent: transferBindingParent);
             // Deactivated right after cloning, so the binding object starts hidden.
             tr.gameObject.SetActive(false);
             var sprite = backing._currencySprite;
             return new CurrencyTransferBinding.Init(
               tr, pool, view.strict.iconTransform, backing._collectSound, sprite
             );
           }
         );
      }
    }
  }
}
