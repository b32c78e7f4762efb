using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Cars {
  /// <summary>
  /// A car that can dash: move at this speed for a while, whatever it was doing. A speed that is
  /// None leaves that axis as it is.
  /// </summary>
  public interface IDash {
    void dash(Option<float> xSpeed, Option<float> ySpeed, Duration duration);
  }
}
