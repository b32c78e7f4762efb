/*
 * Keeps a list of components of type A on colliders with the given tag that are inside a trigger
 * area on the rigidbody. Trigger enter adds a pair and trigger exit removes it. Subscriptions end
 * with the tracker. closestTarget prunes stale entries, then returns the nearest one.
 */
using System.Collections.Generic;
using Assets.Code.Utils;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;

namespace Assets.Code.Transformers {
  public class TargetAreaCollider<A> where A : MonoBehaviour {
    readonly string tag;
    readonly List<Tpl<Collider2D, A>> targets = new List<Tpl<Collider2D, A>>();

    public TargetAreaCollider(IDisposableTracker tracker, Rigidbody2D colliderBody, string tag) {
      this.tag = tag;

      var colGo = colliderBody.gameObject;
      colGo.EnsureComponent<TriggerEnter2D>().triggerEnter.filter(isRightTag)
      .subscribe(tracker, c => {
        // Adds only when the collider has an A. A second enter without an exit adds a duplicate.
        foreach (var target in F.opt(c.GetComponent<A>())) targets.Add(F.t(c, target));
      });
      colGo.EnsureComponent<TriggerExit2D>().triggerExit.filter(isRightTag)
      .subscribe(tracker, c => {
        // Removes every entry for that collider, duplicates included.
        targets.RemoveAll(t => t._1 == c);
      });
    }

    bool isRightTag(Collider2D collider) { return collider.CompareTag(tag); }

    void removeInvalidTargets() {
      // Unity's bool conversion is false for destroyed colliders, so destroyed and disabled ones
      // both drop out.
      targets.RemoveAll(t => !t._1 || !t._1.isActiveAndEnabled);
    }

    public Option<A> closestTarget(Vector3 to) {
      removeInvalidTargets();
      if (targets.nonEmpty()) {
        var closestTarget = targets[0]._2;
        // Any real distance beats MaxValue, so the first entry always wins the first comparison.
        var closestDist = float.MaxValue;
        foreach (var tpl in targets) {
          // Squared distance gives the same order as distance: 3² = 9 is still less than 4² = 16.
          var dist = (tpl._1.transform.position - to).sqrMagnitude;
          if (dist < closestDist) {
            closestTarget = tpl._2;
            closestDist = dist;
          }
        }
        return closestTarget.some();
      }
      else return F.none<A>();
    }
  }
}
