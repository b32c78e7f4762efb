using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.Concurrent;

namespace Assets.Code.BenTen {
  public partial class BenTenHero {
    /// <summary>
    /// Runs the events once the cooldown has passed. A cooldown still running is stopped first, so
    /// only the last hit's events fire; stopCoroutines stops it too.
    /// </summary>
    void startCoroutine(float cooldown, CodeEvent[] onCooldownEnd) {
      coroutine.Dispose();
      coroutine = ASync.WithDelay(cooldown, onCooldownEnd.invoke, this);
    }
  }
}
