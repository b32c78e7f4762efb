/*
 * Holds the rider's head, body, and upper and lower arm and leg transforms, set in the inspector
 * and exposed read-only so other code can reach each body part.
 */
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.validations;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  public class MotoCharacterBinding : MonoBehaviour {
    /// <summary>
    /// Each field is marked NotNull, so every body part is expected to be assigned in the
    /// inspector.
    /// </summary>
    [SerializeField, NotNull] private Transform _head;
    [SerializeField, NotNull] private Transform _upperLeg;
    [SerializeField, NotNull] private Transform _lowerLeg;
    [SerializeField, NotNull] private Transform _upperArm;
    [SerializeField, NotNull] private Transform _lowerArm;
    [SerializeField, NotNull] private Transform _body;

    /// <summary>
    /// The properties only return the fields, so the bindings cannot be reassigned from code.
    /// </summary>
    public Transform head { get { return _head; } }
    public Transform upperLeg { get { return _upperLeg; } }
    public Transform lowerLeg { get { return _lowerLeg; } }
    public Transform upperArm { get { return _upperArm; } }
    public Transform lowerArm { get { return _lowerArm; } }
    public Transform body { get { return _body; } }
  }
}
