/*
 * Drives the look of one upgrade slot in a Unity UI from reactive values. The nested Init takes a
 * MinecraftUpgradeBinding component plus observable state and subscribes to each value. These
 * values are the sorting layer, the selection flag, the current upgrade level and the unlocked
 * mining tools. Every subscription is registered on the given tracker, so its lifetime is tied to
 * that tracker rather than to Init. The sprite, the tint, the border colour and the scale are then
 * updated whenever their sources change.
 */
using System.Linq;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.sorting_layer;
using com.beltelor.TLPLib.Components.ui;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using GenerationAttributes;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Blocks
{
	public class MinecraftUpgradeBinding : MonoBehaviour
	{
		[SerializeField, NotNull] private Image _itemImage;
		[SerializeField, NotNull] private SuperOutline roundBorder;
		[SerializeField, NotNull] private SuperOutline squareBorder;
		[SerializeField, NotNull] private UIClickForwarder _clickForwarder;
		[SerializeField, NotNull] private UIDownScale uiDownScale;
		[SerializeField, NotNull] private CanvasSortingLayer canvasSortingLayer;

		public class Init
		{
		    private readonly MinecraftUpgradeBinding backing;
		    
		    /// <summary>
		    /// Exposes the click stream of the forwarder so callers can react to clicks without
		    /// reaching into the component.
		    /// </summary>
		    public IObservable<Unit> onClick => backing._clickForwarder.onClick;
		    public Transform transform => backing.transform;
		    
			public Init(
				MinecraftUpgradeBinding backing,
				IRxVal<global::Code.Blocks.UpgradableLevel<UpgradeDataWithVisual>> upgradableLevelRef,
				bool purchasable,
				IRxVal<bool> isSelected,
                global::Code.Blocks.MinecraftColorsSO minecraftColors, IUpgradable upgradable,
                IDisposableTracker tracker,
                IRxVal<SortingLayerReference> sortingLayer
			)
			{
			    this.backing = backing;
			    
				sortingLayer.subscribe(tracker, backing.canvasSortingLayer.setSortingLayerOverride);
				
				// When selected, the down-scale effect is switched off and the transform gets a
				// fixed 1.1 scale; when not selected, the scale is 1 and the effect is active
				// again.
				isSelected.subscribe(
                    tracker, selected => {
				        backing.uiDownScale.enabled = !selected;
                        var scale = (selected ? 1.1f : 1f);
                        backing.transform.localScale = backing.transform.localScale.with3(scale.some(), scale.some());
                    }
                );
                
				backing._itemImage.preserveAspect = true;

				// Only one border is ever shown: the square one for purchasable slots and the
				// round one otherwise.
				backing.roundBorder.gameObject.SetActive(!purchasable);
				backing.squareBorder.gameObject.SetActive(purchasable);
				
				upgradableLevelRef.subscribe(
					tracker,
					upgradeLevel => {
						backing._itemImage.sprite = upgradeLevel.data.visual;
					}
				);

				// One subscription is made per item in miningTool. Each one tints the image with
				// the unlocked or locked colour depending on whether MiningTools.set currently
				// contains that tool.
				foreach (var miningTool in upgradable.miningTool)
				{
					RxValOps.map(
						global::Code.Blocks.MiningTools.set,
						a => a.Contains(miningTool)
					).subscribe(
						tracker,
						isUnlocked =>  {
							backing._itemImage.color = (
								isUnlocked ? minecraftColors.toolUnlocked : minecraftColors.toolLocked
							);
						}
					);
				}

				var selectionColor = minecraftColors.selectedUpgrade;
				// The border colour is recomputed when either the level or the selection changes.
				// Selection overrides the level colour. Both borders get the colour, so it stays
				// correct whichever border is active.
				RxValOps.zip(upgradableLevelRef, isSelected, (upgradeLevel, selected) => {
					return (selected ? selectionColor : minecraftColors.upgradeColor(upgradeLevel.levelIndex));
				}).subscribe(tracker, color =>
				{
					backing.roundBorder.effectColor = color;
					backing.squareBorder.effectColor = color;
				});
			}
		}
	}
}
