using System.Collections;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>Turns an object on and off, again and again: on for onSeconds, then off for offSeconds.</summary>
  public abstract class ToggleRepeatedlyBase : MonoBehaviour {
    [SerializeField, NotNull] GameObject target;
    [SerializeField] float onSeconds = 0.5f, offSeconds = 0.5f;

    protected IEnumerator run() {
      var on = new WaitForSeconds(onSeconds);
      var off = new WaitForSeconds(offSeconds);
      while (true) {
        target.SetActive(true);
        yield return on;
        target.SetActive(false);
        yield return off;
      }
    }
  }
}
