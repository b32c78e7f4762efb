/*
 * Adapts the CooldownModule base to a fixed cooldown. When the base calls fire, one unit is pushed
 * to onClick subscribers, and getCooldown reports the given Duration in seconds.
 */
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Functional;
using InControl;

namespace Assets.Code.Screens.PlayUI.Modules {
  public class SimpleCooldownModule : CooldownModule.Init {
    /// <summary>
    /// Only fire pushes to this subject. Outside code can only subscribe, through onClick.
    /// </summary>
    private readonly Subject<Unit> _onClick = new Subject<Unit>();
    public IObservable<Unit> onClick => _onClick;

    private readonly Duration cooldown;

    public SimpleCooldownModule(
      CooldownModule backing, IRxVal<bool> actionsActive,
      PlayerAction controllerAction, Duration cooldown, bool filledOnStart = false
    ) : base(backing, actionsActive, controllerAction, filledOnStart) {
      this.cooldown = cooldown;
    }

    protected override void fire() {
      _onClick.push(F.unit);
    }

    protected override float getCooldown() {
      return cooldown.seconds;
    }
  }
}
