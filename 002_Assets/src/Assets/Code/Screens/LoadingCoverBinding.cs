/*
 * Runs a reference-counted loading overlay. Each startedLoading increments count and each
 * finishedLoading decrements it. The cover's GameObject stays active while count is nonzero or
 * while unused-asset cleanup runs after the last load ends. Each start chooses which parts show,
 * and only one load at a time may drive the progress bar. setProgress never moves the bar
 * backward.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using Code.Screens;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class LoadingCoverBinding : MonoBehaviour {
    [SerializeField, NotNull] Image loadingText;
    [SerializeField, FormerlySerializedAs("slider"), NotNull]
    Slider progressBar;
    /// <summary>
    /// The cover's parts a load may leave out: the opaque background, the spinner and the
    /// full-screen blocker that stops taps.
    /// </summary>
    [SerializeField, NotNull] GameObject background, spinner, blocker;

    public sealed class Init {
      readonly LoadingCoverBinding backing;
      readonly ILog log;
      /// <summary>
      /// The number of loads started but not yet finished.
      /// </summary>
      readonly IRxRef<uint> count = RxRef.a(0u);
      readonly IRxRef<bool> cleanupUnderway = RxRef.a(false);
      public readonly IRxVal<bool> isActive;
      /// <summary>
      /// The bar choice of the load that last set it. It is not cleared when loads finish, only
      /// replaced by a later startedLoading.
      /// </summary>
      bool showLoadingBar;
      readonly Option<LoadingCoverTips> tipsOpt;

      public Init(
        LoadingCoverBinding backing, Sprite loadingTextImage,
        Option<LoadingCoverTipsBinding> tipsBindingOpt, ILog __log = null
      ) {
        this.backing = backing;
        log = (__log ?? com.beltelor.TLPLib.Logger.Log.d).withScope(nameof(LoadingCoverBinding));
        backing.loadingText.sprite = loadingTextImage;
        // The cover is active while any load is counted or the post-load cleanup is still running.
        isActive = count.zip(cleanupUnderway, (cnt, cleanup) => cleanup || cnt != 0);
        isActive.subscribe(backing.gameObject, backing.gameObject.SetActive);
        tipsOpt = tipsBindingOpt.map(binding => new LoadingCoverTips(binding, this.backing));
      }

      public void startedLoading(
        bool showLoadingBar = false, bool showTips = false, bool cover = true, bool showSpinner = true,
        bool showWord = true, bool showBlocker = true
      ) {
        // Each load picks the parts shown; a later load's choice replaces an earlier one's.
        backing.background.SetActive(cover);
        backing.spinner.SetActive(showSpinner);
        backing.loadingText.gameObject.SetActive(showWord);
        backing.blocker.SetActive(showBlocker);

        foreach (var tips in tipsOpt) {
          if (showTips) {
            tips.changeTip();
            tips.setActive(true);
          }
          else {
            tips.setActive(false);
          }
        }
        
        // This checks the earlier load's bar flag, not the new argument. While a bar load is
        // running, any further start logs an error and leaves the bar as it is. The parts above
        // still change and count still grows.
        if (this.showLoadingBar && count.value != 0) {
          log.error(
            new LogEntry(
              $"{nameof(startedLoading)}({showLoadingBar}) called while a load with progress already exists. " +
              "There should only be one thing loading with progress at the time.",
              ImmutableArray<Tpl<string, string>>.Empty, ImmutableArray.Create(
                "count".t(count.ToString())
              )
            )
          );
        }
        else {
          this.showLoadingBar = showLoadingBar;
          backing.progressBar.gameObject.SetActive(showLoadingBar);
          // Restarts the bar at zero, because setProgress only ever raises it.
          if (showLoadingBar) setProgressRaw(0);
        }
        // The increment comes after the check, so the check sees only the loads started earlier.
        count.value++;
      }

      public void finishedLoading() {
        if (count.value > 0) {
          if (count.value == 1) {
            // Cleanup is flagged before count drops to zero, so isActive stays true through the
            // change and the cover remains until UnloadUnusedAssets completes.
            cleanupUnderway.value = true;
            Resources.UnloadUnusedAssets().toFuture().onComplete(_ => cleanupUnderway.value = false);
          }
          count.value--;
        }
        else {
          // An unmatched finish leaves count at zero instead of wrapping the unsigned value.
          log.error($"{nameof(finishedLoading)} called when nothing is loading as far as we know");
        }
      }

      public void setProgress(float percent) {
        if (!isActive.value || !showLoadingBar) {
          log.error(new LogEntry(
            $"{nameof(setProgress)} called in a bad state!",
            context: ImmutableArray.Create(
              "percent".t(percent.ToString(CultureInfo.InvariantCulture)),
              "count".t(count.ToString()),
              "showLoadingBar".t(showLoadingBar.ToString()),
              "isActive".t(isActive.value.ToString())
            )
          ));
        }
        // The bar only moves forward. For example, 0.6 followed by 0.4 keeps it at 0.6. The value
        // is still applied after a bad-state error.
        setProgressRaw(Math.Max(backing.progressBar.value, percent));
      }

      void setProgressRaw(float percent) {
        backing.progressBar.value = percent;
      }

      LoadingCoverTips tips(LoadingCoverTipsBinding binding) {
        return new LoadingCoverTips(binding, backing);
      }
    }
  }
}
