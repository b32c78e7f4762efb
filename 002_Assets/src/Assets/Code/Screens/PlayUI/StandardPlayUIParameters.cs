using System;
using Assets.Code.Cars;
using com.beltelor.TLPLib.Reactive;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// What the play screen gives a standard play UI: the base parameters, how the level moves the
  /// car by itself, and where the pause panel's home and restart buttons lead.
  /// </summary>
  public class StandardPlayUIParameters {
    public readonly StandardPlayUIBase.StandardPlayUIBaseParameters baseParameters;
    public readonly IRxVal<PlayScreen.AutoMovement> autoMovement;
    public readonly Action goHome, restart;

    public StandardPlayUIParameters(
      StandardPlayUIBase.StandardPlayUIBaseParameters baseParameters,
      IRxVal<PlayScreen.AutoMovement> autoMovement, Action goHome, Action restart
    ) {
      this.baseParameters = baseParameters;
      this.autoMovement = autoMovement;
      this.goHome = goHome;
      this.restart = restart;
    }

    public BaseCar car => baseParameters.car;

    public static implicit operator StandardPlayUIBase.StandardPlayUIBaseParameters(StandardPlayUIParameters p) =>
      p.baseParameters;

    public override string ToString() =>
      $"{nameof(StandardPlayUIParameters)}({nameof(baseParameters)}: {baseParameters}, {nameof(autoMovement)}: {autoMovement})";
  }
}
