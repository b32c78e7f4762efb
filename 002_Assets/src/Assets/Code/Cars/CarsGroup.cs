/*
 * Asset listing the cars of one group, which must be non-null and non-empty, exposed as a
 * read-only enumerable.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.Code.Cars {
  [CreateAssetMenu(menuName = "Game/Cars Group"), AdvancedInspector.AdvancedInspector]
  public class CarsGroup : ScriptableObject {
    [SerializeField, NotNull, NonEmpty] CarBinding[] _cars = null;
    public IEnumerable<CarBinding> cars { get { return _cars; } }
  }
}
