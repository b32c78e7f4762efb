using System;
using System.Diagnostics.CodeAnalysis;
using AdvancedInspector;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.ResourceReference;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Code.Cars.Customizable {
  using JetBrains.Annotations;
  /// <summary>
  /// Asset describing a kind of car part; subclasses decide whether the part may be left empty.
  /// </summary>
  public abstract class CarPartType : ScriptableObject {
    [SerializeField, NotNull, Help(HelpType.Info, "Shown on customization screen separators")] 
    private string _partTitle;
    
    /// <summary>
    /// Wether CarCustomizationBindings can have null for this part type.
    /// If not, we always have to display a placeholder. 
    /// </summary>
    public abstract bool removable { get; }
    /// <summary>
    /// Never null per the annotation; the inspector is expected to fill it in.
    /// </summary>
    public string partTitle => _partTitle;

    /// <summary> Which tab type is shown in </summary>
    [SerializeField, Help(HelpType.Info, "Which tab type is shown in")]
    private CarPartSelectionTab _selectionTab = CarPartSelectionTab.Accessories;
    public CarPartSelectionTab selectionTab => _selectionTab;
  }

  /// <summary>
  /// Part types whose sprites stack in the car; the order value is unsigned, so zero is the lowest
  /// layer.
  /// </summary>
  public abstract class CarPartTypeWithOrder : CarPartType {
    [SerializeField, Help(HelpType.Info, "Defines a part order in a car, higher goes on top of a lower")]
    private uint _partOrderInCar;
    public uint partOrderInCar => _partOrderInCar;
  }
}
