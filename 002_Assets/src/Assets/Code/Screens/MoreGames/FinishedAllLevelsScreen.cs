/*
 * Builds the screen shown after the last level. The serialized MonoBehaviour holds the UI
 * references, and the nested Init wraps it as a game screen. Init sets the description text,
 * routes button clicks into the screen event stream and plays an optional sound when the screen is
 * entered.
 */
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.module_sounds;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ReadonlyWG = com.beltelor.TLPLib.Reactive.Readonly<float>;
namespace Assets.Code.Screens.MoreGames {
public class FinishedAllLevelsScreen : ScreenBehaviour {
  [SerializeField, NotNull] UIClickForwarder tryButton;
  [SerializeField, NotNull] UIClickForwarder moreAppsButton;
  [SerializeField, NotNull] UIClickForwarder closeButton;
  [SerializeField, NotNull] Text tryMoreText;

  public class Init : DefaultScreen, GameUsableScreen {
    readonly FinishedAllLevelsScreen backing;

    readonly Option<SoundInfo> finishedAllLevelSound;
    public override UnityEngine.GameObject gameObject => backing.gameObject;

    public Init(
      FinishedAllLevelsScreen backing,
      IObserver<ScreenEvent> eventStream,
      Option<SoundInfo> finishedAllLevelSound,
      string tryMoreDescription
    ) : base(ScreensEnum.FinishedAllLevels) {
      this.backing = backing;
      this.finishedAllLevelSound = finishedAllLevelSound;
      backing.tryMoreText.text = tryMoreDescription;

      // The subscriptions get the backing game object as their lifetime owner, not a tracker on
      // this wrapper, so Dispose below has nothing of its own to release.
      backing.closeButton.onClick.subscribe(backing.gameObject, _ => eventStream.push(ScreenEventHomeClicked.instance));

      // The try and more-apps buttons are joined into one stream, so either click pushes the same
      // more-games event, which carries this Init.
      backing.moreAppsButton.onClick.join(backing.tryButton.onClick).subscribe(
        backing.gameObject,
        _ => eventStream.push(new ScreenEventMoreGamesClicked(this))
      );
    }

    public void Dispose() {}

    public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;

    /// <summary>
    /// The back button is disabled here, so leaving goes through the close button's home event.
    /// </summary>
    public override bool backButtonEnabled => false;
    
    public override void onEnter() {
      // The sound plays before the base enter logic runs. With no sound set, nothing plays.
      finishedAllLevelSound.playIfSet();
      base.onEnter();
    }
  }
}
}
