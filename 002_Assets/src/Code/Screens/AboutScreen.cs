/*
 * Base for the about screen prefab, which holds a close button and a version label. Its nested
 * Init pushes a back-clicked event into the supplied screen event stream when close is clicked,
 * and writes "Version " plus the bundle version into the label. Concrete variants subclass both
 * the behaviour and Init, and asSubtype lets callers branch on which of the three variants a
 * prefab is.
 */
using System;
using Assets.Code.Screens;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.enums;
using Assets.modules.legal_gates;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.dispose;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using GenerationAttributes;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Code.Screens {
  using com.beltelor.TLPLib.Reactive;
  public abstract class AboutScreen : ScreenBehaviour {
    [SerializeField, NotNull] private UIClickForwarder close;
    [SerializeField, NotNull] private Text _versionNumber;

    public class Init : DefaultScreen, GameUsableScreen, IDisposable {
      private readonly AboutScreen backing;
      protected readonly IDisposableTracker tracker;

      public void Dispose() {
        
      }
      /// <summary>
      /// The constructor is protected, so only variant Init classes build it; it registers the
      /// screen as ScreensEnum.About.
      /// </summary>
      protected Init(AboutScreen backing, IObserver<ScreenEvent> eventStream) : base(ScreensEnum.About, null) {
        this.backing = backing;
        tracker = backing.gameObject.asDisposableTracker();
        backing.close.onClick.subscribe(backing.gameObject, _ => eventStream.push(ScreenEventBackClicked.default_));
        backing._versionNumber.text = string.Format("Version {0}", GeneratedBuildInfo.bundleVersion.asString);
      }

      public override GameObject gameObject => backing.gameObject;

      public virtual Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;
    }

    public abstract OneOf<AboutScreenFKR, AboutScreenEltanix, AboutScreenWelvetec> asSubtype { get; }
    
    [Serializable] public class AboutScreenPrefab : TagPrefab<AboutScreen> {}
  }
}
