/*
 * Shorthand factory that pairs a car part binding with an optional colour, letting the binding
 * type be inferred.
 */
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Cars.Customizable {
  public static class CarPartBindingWithColor {
    public static CarPartBindingWithColor<Binding> a<Binding>(Binding binding, Option<ColorData> colorOpt)
    where Binding : CarPartBinding =>
      new CarPartBindingWithColor<Binding>(binding, colorOpt);
  }
}
