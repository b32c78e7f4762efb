/*
 * Starts the inherited run coroutine once in Start; reactivating the object does not restart it.
 */
using com.beltelor.TLPLib.Components.Interfaces;

namespace Assets.Code.Utils {
  public class ToggleRepeatedly : ToggleRepeatedlyBase, IMB_Start {
    public void Start() { StartCoroutine(run()); }
  }
}
