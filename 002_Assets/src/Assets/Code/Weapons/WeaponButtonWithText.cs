/*
 * Wraps a WeaponButton with level and price labels, an upgrade button and a segmented progress
 * bar. Init builds the inner button's Init and keeps the labels in sync with the model's upgrade
 * level. From the level and lock state it derives the bar's fill count and colors, and feeds that
 * stream to the bar's Init. Dispose releases only the bar binding; the label subscription is tied
 * to the component's game object.
 */
using System.Linq;
using Assets.Code.UI;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.validations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Weapons
  {
  public class WeaponButtonWithText : MonoBehaviour
    {
    [SerializeField, NotNull] WeaponButton _weaponButton;
    [SerializeField, NotNull] Text _lockedText, level, price;
    [SerializeField, NotNull] UIClickForwarder _upgradeBtn;
    [SerializeField, NotNull] WeaponUpgradeBlockBar blockBar;
    [SerializeField] WeaponBarElement.BarColor inactiveColor;
    [SerializeField, NonEmpty] WeaponBarElement.BarColor[] activeColors;

    [SerializeField] [NotNull] GameObject iconGO;
    [SerializeField] [NotNull] GameObject outlineAnimation;
    public UIClickForwarder upgradeBtn => _upgradeBtn;

    public class Init : System.IDisposable
      {
      public readonly WeaponButtonWithText backing;
      readonly WeaponUpgradeBlockBar.Init blockBarInit;
      public readonly WeaponButton.Init init;

      public Text lockedText => backing._lockedText;
      public IObservable<Unit> onUpgradeClick => backing._upgradeBtn.onClick;

      public Init(WeaponButtonWithText backing, WeaponModel model)
        {
        this.backing = backing;
        init = new WeaponButton.Init(backing._weaponButton, model);
        model.upgradeLevel.subscribe(backing.gameObject, l =>
          {
          // The level is stored from zero, so a stored 0 shows as "1". The price is read from the
          // model again on every level change.
          backing.level.text = (l + 1).ToString();
          backing.price.text = model.getCurrentGemPrice().ToString();
          });
        var refreshData = model.upgradeLevel.zip(model.isLocked, F.t).map(tpl =>
          {
          var (l, locked) = tpl;
          // Each full row of elements is one color tier. With 5 elements, level 12 gives tier 2
          // and a fill of 12 % 5 + 1 = 3.
          var levelInt = (int) l / backing.blockBar.elementCount;

          // Tiers past the end of activeColors reuse the last color. The previous tier's color
          // fills the unlit segments, and tier 0 falls back to inactiveColor.
          var activeColor = backing.activeColors.get(levelInt)
              .getOrElse(backing.activeColors.Last());
          var prevColor = backing.activeColors.get(levelInt - 1)
              .getOrElse(backing.inactiveColor);

          return new WeaponUpgradeBlockBar.RefreshData(
            locked ? 0 : (int)l % backing.blockBar.elementCount + 1,
            activeColor, prevColor
          );
          });
        blockBarInit = new WeaponUpgradeBlockBar.Init(backing.blockBar, refreshData);
        }

      public void setState(WeaponButton.Init.State state)
        {
        // The icon is hidden only in the Locked state.
        backing.iconGO.SetActive(state != WeaponButton.Init.State.Locked);
        init.setState(state);
        }

      public void activateOutlineAnimation(bool active)
        {
        backing.outlineAnimation.SetActive(active);
        }

      public void Dispose()
        {
        blockBarInit.Dispose();
        }
      }
    }
  }
