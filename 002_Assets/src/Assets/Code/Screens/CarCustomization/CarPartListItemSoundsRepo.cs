/*
 * Chooses the UI sounds for car part list items. Each part type may have its own pair of sounds in
 * a serialized dictionary, and any type missing from it falls back to one default pair. Both
 * public getters use the same lookup and return one sound from the chosen pair.
 */
using System.Collections.Generic;
using Assets.Code.Cars.Customizable;
using Assets.modules.module_sounds;
using AdvancedInspector;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.CarCustomization {
  [System.Serializable]
  public class CarPartListItemSound {
    [SerializeField, NotNull] SoundInfo _lockedCarPartSelected;
    [SerializeField, NotNull] SoundInfo _applyCarPart;
    
    public SoundInfo lockedCarPartSelected { get { return _lockedCarPartSelected; } }
    public SoundInfo applyCarPart { get { return _applyCarPart; } }
  }

  public class CarPartListItemSounds : ScriptableObject {
    [System.Serializable] class CarPartListItemSoundDictionary : 
      UDictionary<CarPartType, CarPartListItemSound> {}

    [SerializeField, NotNull] CarPartListItemSound _defaultSound;
    [SerializeField, NotNull] CarPartListItemSoundDictionary _overriddenSounds;

    /// <summary>
    /// The IDictionary view's get returns an option, and getOrElse turns a missing key into
    /// _defaultSound. So a type with no override gets the default pair, never null.
    /// </summary>
    CarPartListItemSound _for(CarPartType carPartType) {
      return ((IDictionary<CarPartType, CarPartListItemSound>) _overriddenSounds).get(carPartType).getOrElse(_defaultSound);
    }

    public SoundInfo getSoundForLockedCarPart(CarPartType carPartType) {
      return _for(carPartType).lockedCarPartSelected;
    }

    public SoundInfo getSoundForSetCarPart(CarPartType carPartType) {
      return _for(carPartType).applyCarPart;
    }
  }
}
