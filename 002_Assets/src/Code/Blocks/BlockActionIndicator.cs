/*
 * Drives the on-screen feedback for mining a block: a breaking-progress image, a mining animation
 * for each tool, a missing-tool indicator, and a looping scale pulse with particles on the block
 * being mined. The MonoBehaviour only holds serialized references and hides the progress image on
 * Awake. The nested Init does the runtime wiring and must be disposed to release it. Init turns a
 * stream of optional mining interactions into a Start, Stop or ForceStop state for each tool, and
 * any tool entering Start resets and shows the progress image. Each interaction change swaps the
 * block pulse, a None interaction fades the image out, and callers set position, progress,
 * completion events and the missing-tool state through Init's public methods.
 */
using System.Linq;
using AdvancedInspector;
using Assets.Code.Screens.PlayUI;
using static Assets.Code.Screens.PlayUI.MinecraftPlayUI.Init;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Components.Forwarders;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Blocks {
  /// <summary>
  /// The inspector label at the top shows helpInformation; invokeCompletion is the code that picks
  /// which of these event lists runs.
  /// </summary>
  [Help(HelpType.Label, Position = HelpPosition.Top,
    content = helpInformation)]
  public class BlockActionIndicator : MonoBehaviour, IMB_Awake {
    const string helpInformation = "OnActionCompleted is called when an action is completed successfully\n" +
                                   "OnActionCancelled is called when the player lifts up the finger\n" +
                                   "OnActionInvalid is called when the player tries to mine unminable block, is out of blocks to place, etc\n" +
                                   "OnActionInterrupted is called when an action is interrupted with a new action\n" +
                                   "I.E. the player moves touch from one spot to another and starts a new action";
    
    /// <summary>
    /// A tool's animation state: Start when an interaction needs this tool, Stop when the
    /// interaction moves away from it, ForceStop when the missing-tool signal fires.
    /// </summary>
    public enum MiningAnimations : byte { Start, Stop, ForceStop }

    /// <summary>
    /// Shown when any tool starts; hidden on Awake, at the end of the fade-out tween and by
    /// invokeNoToolIndicator.
    /// </summary>
    [SerializeField, NotNull] GameObject breakingIndicatorGameObject;
    /// <summary>
    /// Its fillAmount is reset to 0 on each start and then set by updatePercentage; its alpha is
    /// restored to 1 on start and faded to 0 on release.
    /// </summary>
    [SerializeField, NotNull] Image breakingIndicatorImage;
    [SerializeField, NotNull] WhileMiningVFX whileMiningVfx;
    /// <summary>
    /// Inspector settings for the pulse and impact effects on the block being mined.
    /// </summary>
    [System.Serializable] class WhileMiningVFX {
      [SerializeField]
      [Help(HelpType.Label, "Tween used here scales mined blocks transform specified in \"SpriteParent\" field." +
                            "It uses forever yoyo loop.")]
      TweenParameters _scaleTweenParameters;

      /// <summary>
      /// Default pulse, used when the matching block binding has no override.
      /// </summary>
      public TweenParameters scaleTweenParameters => _scaleTweenParameters;
      
      /// <summary>
      /// Searched by the mined block's type; a block type with no entry gets no pulse and no impact
      /// effects.
      /// </summary>
      [SerializeField] BlockBindingParameters[] _blockBindingParameters;
      public BlockBindingParameters[] blockBindingParameters => _blockBindingParameters;

      [System.Serializable] public class TweenParameters {
        [SerializeField] Vector3 _startValue;
        [SerializeField] Vector3 _endValue;

        public override string ToString() => $"{_startValue} to {_endValue}: {_duration}s";

        public Vector3 startValue => _startValue;
        public Vector3 endValue => _endValue;

        [SerializeField] float _duration = 1f;
        public float duration => _duration;
      }

      [System.Serializable] public class BlockBindingParameters {
        /// <summary>
        /// Inspector label for the entry; "Empty" when no block type is assigned.
        /// </summary>
        public override string ToString() => _blockType ? $"Block type: {_blockType.name}" : "Empty";

        [SerializeField, NotNull] BlockType _blockType;
        public BlockType blockType => _blockType;
        
        /// <summary>
        /// Played on every impact while this binding belongs to the block being mined.
        /// </summary>
        [SerializeField, NotNull] ParticleSystem[] _particles = F.emptyArray<ParticleSystem>();
        public ParticleSystem[] particles => _particles;

        [SerializeField, NotNull, CreateDerived] CodeEvent[] _onImpact = F.emptyArray<CodeEvent>();
        public CodeEvent[] onImpact => _onImpact;

        [System.Serializable] public class UnityOptionScaleTweenParameters : UnityOption<TweenParameters> { }

        /// <summary>
        /// When set, replaces scaleTweenParameters for this block type only.
        /// </summary>
        [SerializeField] UnityOptionScaleTweenParameters _overrideScaleTween = new UnityOptionScaleTweenParameters();
        public UnityOptionScaleTweenParameters overrideScaleTween => _overrideScaleTween;
      }
    }
    
    /// <summary>
    /// Invoked each time any tool's animation state becomes Start.
    /// </summary>
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onActionStart = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onActionCompleted = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onActionCancelled = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onActionInvalid = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived] CodeEvent[] onActionInterrupted = CodeEvent.empty;
    /// <summary>
    /// Selects which of the four event lists invokeCompletion invokes.
    /// </summary>
    public enum CompletionState : byte { Completed, Cancelled, Invalid, Interrupted }

    /// <summary>
    /// Each one is driven by its own ToolIndicatorData, matched to the tool of the same name and
    /// that tool's upgrade model.
    /// </summary>
    [SerializeField, NotNull] VisualMineEffect pickaxe;
    [SerializeField, NotNull] VisualMineEffect axe;
    [SerializeField, NotNull] VisualMineEffect shovel;
    [SerializeField, NotNull] VisualMineEffect waterBucket;
    [SerializeField, NotNull] VisualMineEffect lavaBucket;
    
    /// <summary>
    /// Receives the optional missing tool pushed by invokeNoToolIndicator and
    /// cancelNoToolIndicator.
    /// </summary>
    [SerializeField, NotNull] NoToolIndicator noToolIndicator;
    
    public void Awake() {
      // Starts hidden so nothing shows until the first Start.
      breakingIndicatorGameObject.SetActive(false);
    }

    /// <summary>
    /// Every subscription and tween created in the constructor is registered with tracker;
    /// disposing tears them down and undoes the current block pulse.
    /// </summary>
    public class Init : System.IDisposable {
      readonly BlockActionIndicator backing;
      /// <summary>
      /// Carries Some(tool) from invokeNoToolIndicator and None from cancelNoToolIndicator; only
      /// Some values force-stop the tool animations.
      /// </summary>
      readonly Subject<Option<MiningTools.MiningTool>> missingToolIndicator = new Subject<Option<MiningTools.MiningTool>>();
      readonly DisposableTracker tracker = new DisposableTracker();

      /// <summary>
      /// Holds everything that must be undone when the mined block changes: the looping scale
      /// tween, the subscription that stops it if the block's sprites are destroyed, and the
      /// binding whose impact effects apply.
      /// </summary>
      struct MineableBlockEffectsData : System.IDisposable, System.IEquatable<MineableBlockEffectsData> {
        readonly TweenManager scaleManager;
        readonly Block block;
        readonly ISubscription tweenDestructionTrackingSubscription;
        public readonly WhileMiningVFX.BlockBindingParameters vfx;

        /// <summary>
        /// The tween is stopped before the scale is restored so the loop cannot overwrite the
        /// reset; the scale is restored only if the block object still exists.
        /// </summary>
        public void Dispose() {
          // ReSharper disable once PossibleNullReferenceException
          // ReSharper disable once AssignNullToNotNullAttribute
          scaleManager.stop();
          tweenDestructionTrackingSubscription.unsubscribe();
          if (block) block.spritesParent.localScale = Vector3.one;
        }

        public MineableBlockEffectsData(
          TweenManager scaleManager, Block block, ISubscription tweenDestructionTrackingSubscription,
          WhileMiningVFX.BlockBindingParameters vfx
        ) {
          this.scaleManager = scaleManager;
          this.block = block;
          this.tweenDestructionTrackingSubscription = tweenDestructionTrackingSubscription;
          this.vfx = vfx;
        }

        public override string ToString() =>
          $"MineableBlockEffectsData(scaleManager: {scaleManager}, block: {block}, tweenDestructionTrackingSubscription: {tweenDestructionTrackingSubscription}, vfx: {vfx})";

        /// <summary>
        /// Combines the fields with a multiply-by-397-then-xor step, treating null as 0; with only
        /// vfx non-null the result is just vfx's hash, because every earlier term stays 0.
        /// </summary>
        public override int GetHashCode() {
          unchecked {
            var hashCode = 0;
            hashCode = (hashCode * 397) ^ (!ReferenceEquals(scaleManager, null) ? scaleManager.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (block != null ? block.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (!ReferenceEquals(tweenDestructionTrackingSubscription, null) ? tweenDestructionTrackingSubscription.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (vfx != null ? vfx.GetHashCode() : 0);
            return hashCode;
          }
        }

        public bool Equals(MineableBlockEffectsData other) {
          return scaleManager.Equals(other.scaleManager)
              && block.Equals(other.block)
              && tweenDestructionTrackingSubscription.Equals(other.tweenDestructionTrackingSubscription)
              && vfx.Equals(other.vfx);
        }

        public override bool Equals(object obj) =>
          !ReferenceEquals(null, obj) && (obj is MineableBlockEffectsData data && Equals(data));

        public static bool operator ==(MineableBlockEffectsData left, MineableBlockEffectsData right) => left.Equals(right);

        public static bool operator !=(MineableBlockEffectsData left, MineableBlockEffectsData right) => !left.Equals(right);
      }
      /// <summary>
      /// None when nothing is being mined or the mined block's type has no binding; the impact
      /// handler reads it at the moment of each impact.
      /// </summary>
      Option<MineableBlockEffectsData> maybeMineableBlockEffectsData = Option<MineableBlockEffectsData>.None;

      /// <summary>
      /// State machine for one tool that decides when that tool's mining animation shows.
      /// </summary>
      class ToolIndicatorData {
        public readonly IRxVal<MiningAnimations> showMiningAnimations;

        public ToolIndicatorData(
          IDisposableTracker tracker,
          IObservable<Option<LoadingFinishedInit.MiningInteraction>> miningInteractionOpt,
          IObservable<Unit> stopAnimations,
          IObserver<Unit> miningAnimationEnd,
          MiningTools.MiningTool miningTool,
          UpgradeModel<MiningSpeedData, MiningSpeedDataWithPrice> upgradeModel,
          VisualMineEffect effect
        ) {
          // If an interaction's mineable needs an Axe, the axe data gets Start and the other four
          // get Stop; a None interaction gives Stop to all five.
          var forceStartTriggers = miningInteractionOpt.map(opt =>
            opt.valueOut(out var interaction) && miningTool == interaction.mineable.mineableWith
              ? MiningAnimations.Start
              : MiningAnimations.Stop
          );

          // Merges only the events that can begin or cut off an animation: missing-tool ForceStops
          // and this tool's Starts.
          var startOrForceStops =
            stopAnimations.map(_ => MiningAnimations.ForceStop)
                          .join(forceStartTriggers.filter(a => a == MiningAnimations.Start));

          // Remembers whether the last such event was Start. It begins as ForceStop so that a Stop
          // before any Start is not forwarded.
          var lastStartOrForceStop = startOrForceStops.toRxVal(MiningAnimations.ForceStop);
          // A Stop passes only while this tool was last started, so after a ForceStop a later
          // switch to another tool emits no further Stop.
          var stops = forceStartTriggers.filter(anim =>
            anim == MiningAnimations.Stop && lastStartOrForceStop.value == MiningAnimations.Start
          );

          // Final state read by the visual effect, starting at Stop; a ForceStop holds until the
          // next Start.
          showMiningAnimations = startOrForceStops.join(stops).toRxVal(MiningAnimations.Stop);

          // spriteChanged follows the visual of the tool's current upgrade level;
          // miningAnimationEnd is passed on so the effect can report impacts.
          tracker.track(new VisualMineEffect.Init(
            backing: effect,
            spriteChanged: upgradeModel.currentLevel.map(level => level.data.visual),
            showMiningTool: showMiningAnimations,
            miningAnimationEnd: miningAnimationEnd
          ));
        }
      }

      /// <summary>
      /// Tracked subscriptions are disposed first, then the current block pulse is stopped and
      /// reset.
      /// </summary>
      public void Dispose() {
        tracker.Dispose();
        foreach (var data in maybeMineableBlockEffectsData) data.Dispose();
      }

      public Init(
        BlockActionIndicator backing,
        MinecraftUpgradables.MinecraftUpgradeModels upgradeModels,
        IObservable<Option<LoadingFinishedInit.MiningInteraction>> miningInteractionOpt
      ) {
        this.backing = backing;
        // Shared by all five tools; each push fires the impact handler below.
        var miningAnimationEnd = new Subject<Unit>();

        // Turns each Some into a unit pulse; None pushes are dropped here.
        var noToolSignal = missingToolIndicator.filter(a => a.isSome).discardValue();
        // All five share the interaction stream, the missing-tool signal and the impact subject,
        // and differ only in tool, upgrade model and visual effect.
        var toolIndicatorData = new[] {
          new ToolIndicatorData(
            tracker,
            miningInteractionOpt,
            noToolSignal,
            miningAnimationEnd,
            MiningTools.MiningTool.Pickaxe,
            upgradeModels.pickaxe,
            backing.pickaxe
          ),
          new ToolIndicatorData(
            tracker,
            miningInteractionOpt,
            noToolSignal,
            miningAnimationEnd,
            MiningTools.MiningTool.Axe,
            upgradeModels.axe,
            backing.axe
          ),
          new ToolIndicatorData(
            tracker,
            miningInteractionOpt,
            noToolSignal,
            miningAnimationEnd,
            MiningTools.MiningTool.Shovel,
            upgradeModels.shovel,
            backing.shovel
          ),
          new ToolIndicatorData(
            tracker,
            miningInteractionOpt,
            noToolSignal,
            miningAnimationEnd,
            MiningTools.MiningTool.WaterBucket,
            upgradeModels.waterBucket,
            backing.waterBucket
          ),
          new ToolIndicatorData(
            tracker,
            miningInteractionOpt,
            noToolSignal,
            miningAnimationEnd,
            MiningTools.MiningTool.LavaBucket,
            upgradeModels.lavaBucket,
            backing.lavaBucket
          ),
        };

        // Waits 0.25 s, then fades the image alpha from 1 to 0 over 0.25 s, so the image vanishes
        // 0.5 s after release and is then deactivated.
        var breakingIndicatorFadeOutTween = TweenTimeline.builder()
                                                         .insert(0.25f,
                                                            Tweener.tweenColorAlpha(
                                                              backing.breakingIndicatorImage, 1f, 0f, 
                                                              Eases.linear, 0.25f
                                                            )
                                                          )
                                                         .build().managed().addOnEndCallback(
                                                            _ => backing.breakingIndicatorGameObject.SetActive(false)
                                                          );
        tracker.track(breakingIndicatorFadeOutTween);
        
        // The missing-tool indicator sees both Some and None pushes.
        tracker.track(new NoToolIndicator.Init(backing.noToolIndicator, missingToolIndicator));

        // Joining VFX start for all tools
        toolIndicatorData.Select(data => data.showMiningAnimations).ToArray().joinAll()
                         .filter(a => a == MiningAnimations.Start)
                         .subscribe(
                            tracker,
                            _ => {
                              // Runs on every Start from any tool.
                              backing.onActionStart.invoke();
                              // Cancels a pending fade so it cannot hide the image that is being
                              // shown again.
                              breakingIndicatorFadeOutTween.stop();
                              backing.breakingIndicatorGameObject.SetActive(true);
                              // Progress restarts from empty, and updatePercentage fills it from
                              // here.
                              backing.breakingIndicatorImage.fillAmount = 0f;
                              // Undoes any partial fade by restoring full alpha.
                              backing.breakingIndicatorImage.color = backing.breakingIndicatorImage.color.withAlpha(1);
                            }
                          );

        // Logic for showing VFX on impact
        miningAnimationEnd
          .collect(_ => maybeMineableBlockEffectsData)
          .subscribe(
             tracker, data => {
               // Impact effects come from the binding of the block being mined at the moment of
               // impact.
               foreach (var particleSystem in data.vfx.particles) particleSystem.Play();
               data.vfx.onImpact.invoke();
             }
           );
        
        // Runs on every interaction change, even for the same block, so the pulse restarts from
        // its start value.
        void updateMiningVFX(Option<Block> blockOpt) {
          // The previous block's tween is stopped and its scale reset before a new one starts.
          foreach (var data in maybeMineableBlockEffectsData) data.Dispose();
          // Yields a pair only when there is a block and a binding for its type; otherwise the
          // result is None and no pulse runs.
          var effectsDataTpl =
            from block in blockOpt
            from vfx in backing.whileMiningVfx.blockBindingParameters.find(vfx => vfx.blockType == block.blockType)
            select (block, vfx);
          maybeMineableBlockEffectsData = effectsDataTpl.map(tpl => {
            var (block, vfx) = tpl;
            // The block's override wins when set; otherwise the shared default is used.
            var scaleParams = vfx.overrideScaleTween.value.getOrElse(backing.whileMiningVfx.scaleTweenParameters);
            var spritesParentTransform = block.spritesParent;
            // Loops forever, back and forth between the start and end scale.
            var blockScaleManager = Tweener.tweenScale(
              spritesParentTransform, scaleParams.startValue, scaleParams.endValue,
              Eases.linear, scaleParams.duration
            ).managed(TweenManager.Loop.foreverYoYo);
            // If the sprites parent is destroyed during mining, this stops the tween so it no
            // longer drives that transform.
            var tweenDestructionTrackingSubscription = 
              spritesParentTransform.gameObject.EnsureComponent<OnDestroyForwarder>().onEvent
                                    .onCompleteCancellable(_ => blockScaleManager.stop());
            blockScaleManager.play();
            return new MineableBlockEffectsData(
              blockScaleManager, block, tweenDestructionTrackingSubscription, vfx
            );
          });
        }
        
        // Hiding vfx when player let go off mining
        miningInteractionOpt.subscribe(tracker, interactionOpt => {
          updateMiningVFX(interactionOpt.map(a => a.block));
          // Releasing the touch (None) starts the fade-out; a new interaction keeps the image up.
          if (interactionOpt.isNone) breakingIndicatorFadeOutTween.play();
        });
      }

      public void invokeNoToolIndicator(MiningTools.MiningTool tool) {
        // Pushing Some force-stops every tool animation through noToolSignal.
        missingToolIndicator.push(tool.some());
        // Hides the progress image at once instead of fading it.
        backing.breakingIndicatorGameObject.SetActive(false);
      }
      /// <summary>
      /// None reaches only the missing-tool indicator; tool animations stay stopped until the next
      /// Start.
      /// </summary>
      public void cancelNoToolIndicator() => missingToolIndicator.push(Option<MiningTools.MiningTool>.None);

      /// <summary>
      /// Any value outside the four cases throws ArgumentOutOfRangeException.
      /// </summary>
      public void invokeCompletion(CompletionState completionState) {
        switch (completionState) {
          case CompletionState.Completed: backing.onActionCompleted.invoke(); break;
          case CompletionState.Cancelled: backing.onActionCancelled.invoke(); break;
          case CompletionState.Invalid: backing.onActionInvalid.invoke(); break;
          case CompletionState.Interrupted: backing.onActionInterrupted.invoke(); break;
          default: throw new System.ArgumentOutOfRangeException(nameof(completionState), completionState, null);
        }
      }

      public void setPosition(Vector3 position) {
        // Moves this component's object in world space.
        backing.transform.position = position;
      }

      public void updatePercentage(Percentage p) {
        // Sets the image fill to the percentage's value; the next Start resets it to 0.
        backing.breakingIndicatorImage.fillAmount = p.value;
      }
    }
  }
}
