/*
 * Base component for car parts that set themselves up from the optional left and right wheels.
 */
using UnityEngine;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Cars.Customizable {
  public abstract class CarPartInitializer : MonoBehaviour {
    public abstract void init(
      Option<Transform> maybeLeftWheel, Option<Transform> maybeRightWheel
    );
  }
}
