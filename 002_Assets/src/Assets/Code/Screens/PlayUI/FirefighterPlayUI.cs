/*
 * Extends the standard play UI with water and monkey buttons for a firefighter car. If the car has
 * a FirefighterCannon among its children, the water button is shown and keeps the cannon firing
 * while held. Otherwise a cannon is added to the car body with init(..., false) so the monkey
 * logic still has an activeTarget to read. A per-frame loop raises monkeyOn or monkeyOff whenever
 * activeTarget changes. The monkey button spawns a random monkey prefab near the car, limited to
 * one spawn per monkeySpawnDelay.
 */
using Assets.Code.Firefighters;
using Assets.Code.Models;
using Assets.Code.Utils;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using com.beltelor.ObroVia.Components.Controller;
using InControl;

#pragma warning disable 660,661

namespace Assets.Code.Screens.PlayUI {
  public class FirefighterPlayUI : StandardPlayUI {
    
    new public class Init : StandardPlayUI.Init {
      readonly FirefighterPlayUI backing;
      /// <summary>
      /// Starting at -1 lets the first click pass the delay check once Time.time reaches
      /// monkeySpawnDelay - 1, which is immediate with the default delay of 1.
      /// </summary>
      float lastSpawnTime = -1;
      /// <summary>
      /// Starting at true means a missing target on the first frame fires monkeyOff, while a
      /// present target fires nothing.
      /// </summary>
      bool previousActive = true;
            
      public Init(FirefighterPlayUI backing, StandardPlayUIParameters parameters) : base(backing, parameters) {
        this.backing = backing;
        var car = parameters.car;
        var cannonOpt = F.opt(car.GetComponentInChildren<FirefighterCannon>());
        
        backing.water.gameObject.SetActive(cannonOpt.isSome);
        
        foreach (var cannon in cannonOpt) {
          cannon.init(car.body, true);
          // Like the monkey button, this one accepts input only while the base class's
          // actionsActive reports enabled.
          var waterButton = new PlayUIButton(
            backing, new[] { backing.water.gameObject }, new []{ InputController.playerActions.x }, null, () => actionsActive.value.isEnabled()
          );

          waterButton.onUp.subscribe(backing.gameObject, _ => cannon.enableCannon(false));
          waterButton.onDown.subscribe(backing.gameObject, _ => cannon.enableCannon(true));
        }

        var cannonForMonkey = cannonOpt.getOrElse(() => {
          var c = car.body.gameObject.EnsureComponent<FirefighterCannon>();
          c.init(car.body, false);
          return c;
        });
        var monkeyButton = new PlayUIButton(
          backing, new[] { backing.monkey.gameObject }, new[] { InputController.playerActions.y }, null, 
          () => actionsActive.value.isEnabled()
        );
        
        monkeyButton.onClick.subscribe(
          backing.gameObject,
          _ => {
            if(!cannonForMonkey.activeTarget) return;
            // Example: with a delay of 1 and the last spawn at 10.0, clicks before 11.0 are
            // ignored.
            if(Time.time < lastSpawnTime + backing.monkeySpawnDelay) return;
            lastSpawnTime = Time.time;

            var pos = car.body.transform.position + backing.mokeySpawnOffset;
            Object.Instantiate(backing.monkeys.random().get, pos, Quaternion.identity);
          });

        // Returning true keeps the callback scheduled for every following frame.
        ASync.EveryFrame(backing, () => {
          setMonkeyActive(cannonForMonkey.activeTarget);
          return true;
        });
      }

      void setMonkeyActive(bool active) {
        // Only changes invoke the events, so listeners are not called every frame.
        if (active == previousActive) return;
        previousActive = active;
        if (active) backing.monkeyOn.Invoke();
        else backing.monkeyOff.Invoke();
      }
    }

    [SerializeField] Vector3 mokeySpawnOffset;
    [SerializeField] float monkeySpawnDelay = 1f;
    [SerializeField, NotNull] GameObject[] monkeys;
    [SerializeField, NotNull] UIClickForwarder monkey;
    [SerializeField, NotNull] UIClickForwarder water;
    [SerializeField, NotNull] UnityEvent monkeyOn;
    [SerializeField, NotNull] UnityEvent monkeyOff;
  }
}
