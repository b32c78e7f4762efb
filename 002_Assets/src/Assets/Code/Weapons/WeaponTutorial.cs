/*
 * Runs a tutorial overlay that lifts two upgrade buttons onto it and places two highlight holes.
 * Init activates the overlay, remembers each button's parent, and reparents both buttons under the
 * overlay. The first click on either button restores the parents and hides the overlay. Dispose
 * also restores the parents and cancels the pending click wait.
 */
using Assets.Code.UI;
using JetBrains.Annotations;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Weapons
  {
  public class WeaponTutorial : MonoBehaviour
    {
    [SerializeField, NotNull] HolesMaterialMapper holesMapper;

    public class Init : System.IDisposable
      {
      readonly UIClickForwarder upgrade1Btn;
      readonly UIClickForwarder upgrade2Btn;

      readonly IDisposableTracker tracker = new DisposableTracker();
      readonly Transform btn1Parent;
      readonly Transform btn2Parent;


      public void Dispose()
        {
        tracker.Dispose();
        reset();
        }

      void reset()
        {
        upgrade1Btn.transform.SetParent(btn1Parent);
        upgrade2Btn.transform.SetParent(btn2Parent);
        }


      public Init(WeaponTutorial backing, 
        UIClickForwarder upgrade1Btn, UIClickForwarder upgrade2Btn, Vector3 gemsPos)
        {
        backing.gameObject.SetActive(true);
        this.upgrade1Btn = upgrade1Btn;
        this.upgrade2Btn = upgrade2Btn;
        btn1Parent = upgrade1Btn.transform.parent;
        btn2Parent = upgrade2Btn.transform.parent;
        upgrade1Btn.transform.SetParent(backing.transform);
        upgrade2Btn.transform.SetParent(backing.transform);

        // The first hole goes at the midpoint between the two buttons.
        backing.holesMapper.firstHolePos.position =
          (upgrade1Btn.transform.position + upgrade2Btn.transform.position) / 2;

        backing.holesMapper.secondHolePos.position = gemsPos;

        // The one-shot subscription is registered with the tracker, so Dispose stops it if no
        // click happened.
        upgrade1Btn.onClick.join(upgrade2Btn.onClick).subscribeForOneEvent(tracker, _ =>
          {
          reset();
          backing.gameObject.SetActive(false);
          });
        }
      }
    }
  }
