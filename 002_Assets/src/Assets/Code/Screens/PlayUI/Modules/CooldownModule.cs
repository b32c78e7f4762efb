/*
 * Runs a fire button on a cooldown and shows the time left through an image's fill amount. The
 * MonoBehaviour passes its Update on as an event. The nested abstract Init subscribes to that
 * event in its constructor and, each frame, counts the cooldown down and calls the subclass's fire
 * once it has run out while the button is held. Disposing Init removes that subscription.
 */
using System;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Screens.PlayUI.Modules {
  public class CooldownModule : MonoBehaviour, IMB_Update {
#pragma warning disable CS0067
    [SerializeField, NotNull] UIClickForwarder _fireButton;
    [SerializeField, NotNull, FormerlySerializedAs("fireImage")] Image _fireImage;

    event Action onUpdate;
    /// <summary>
    /// Does nothing until an Init has subscribed.
    /// </summary>
    public void Update() => onUpdate?.Invoke();
    public UIClickForwarder fireButton => _fireButton;
    public Image fireImage => _fireImage;
#pragma warning restore CS0067

    public abstract class Init : IDisposable {
      readonly CooldownModule backing;
      readonly bool filledOnStart;
      float currentCooldown;
      float fireCooldown;
      readonly PlayUI.PlayUIButton fireButton;
      protected readonly DisposableTracker dt = new DisposableTracker();
      readonly Subject<Unit> editorFireClick = new Subject<Unit>();

      protected Init(
        CooldownModule backing, IRxVal<bool> actionsActive, PlayerAction controllerAction,
        bool filledOnStart = false
      ) {
        this.backing = backing;
        this.filledOnStart = filledOnStart;
        backing.onUpdate += onUpdate;
        // Removing the handler on dispose keeps the MonoBehaviour from calling into a disposed
        // Init.
        dt.track(new Subscription(() => {
          if (Log.d.isDebug()) Log.d.debug($"Unsubscribing from handlers: {this}");
          backing.onUpdate -= onUpdate;
        }));

        fireButton = new PlayUI.PlayUIButton(
          backing, new[] {backing._fireButton.gameObject}, new[] {controllerAction}, null,
          () => actionsActive.value
        );
      }

      protected virtual void onUpdate() {
        currentCooldown -= Time.deltaTime;
        // Fires only while held and once the cooldown is strictly below zero, then starts a new
        // cooldown.
        if (fireButton.isDown && currentCooldown < 0) {
          fire();
          resetCooldown();
        }
        else if (fireCooldown == 0) {
          var cooldown = getCooldown();
          currentCooldown = filledOnStart ? 0 : cooldown;
          fireCooldown = cooldown;
        }

        // The fill is clamped to 0..1. For example, a cooldown of 2 with 0.5 left gives
        // (0.5-2)/(0-2) = 0.75.
        backing.fireImage.fillAmount = Mathf.InverseLerp(fireCooldown, 0, currentCooldown);

        if (Input.GetKey(KeyCode.Keypad0)) editorFireClick.push(F.unit); 
      }

      protected abstract void fire();
      protected abstract float getCooldown();

      /// <summary>
      /// Reads getCooldown again on every shot, so a changed cooldown applies from the next shot.
      /// </summary>
      void resetCooldown() => currentCooldown = fireCooldown = getCooldown();

      public void Dispose() => dt.Dispose();
    }
  }
}
