/*
 * Gives UnityEvent entries an object to point at whose public methods all have empty bodies, so a
 * call to any of them has no effect. The names and parameter types cover common targets, such as
 * playback calls, activation and property-style setters, so an entry keeps a valid target with a
 * matching signature.
 */
using AdvancedInspector;
using UnityEngine;

namespace Assets.Code.Utils {
/** Does nothing. */
[Help(HelpType.Info, @"This object is used to make empty UnityEvent element valid on our Object Validator.
We use this because we have many old prefabs with empty events.
Scenario:
  1. Have a prefab with empty event.
  2. Add it to a scene and fill event with valid data
  3. Remove empty event from prefab, because asset validator complains.
  4. Your event in the scene is also removed (oh no).
     This happens because in scene unity stores prefab reference ant its modifications. When we fill empty array element in scene, unity saves that it modified element 0. When we remove that array element from prefab, that modification does not work any more. It can't modify an element that does not exist. Then modification fails silently.
You should not use this in new prefabs.")]
// ReSharper disable UnusedMember.Global
public class DoNothing : ScriptableObject {
  /// <summary>
  /// The overloads cover each argument kind a persistent UnityEvent call can carry: none, Object,
  /// int, float, string and bool.
  /// </summary>
  public void doNothing() {}
  public void doNothing(Object a) {}
  public void doNothing(int a) {}
  public void doNothing(float a) {}
  public void doNothing(string a) {}
  public void doNothing(bool a) {}

  public void Play() {}
  public void Stop() {}
  public void Start() {}
  public void play() {}
  public void stop() {}
  public void start() {}

  /// <summary>
  /// The set_ prefix matches how Unity names property setters when an event targets a property.
  /// </summary>
  public void set_enabled(bool a) {}

  public void SetActive(bool a) {}

  public void addNumber(int a) {}

  public void DOPlayById(string a) {}
  public void DOPlay() {}
  public void set_AnimationName(string a) {}
  public void ToggleX() {}
  public void set_isKinematic(bool a) {}
  public void set_layer(int a) {}
  public void StartColorTween(float a) {}
  public void StartReverseColorTween(float a) {}
  public void setTimeScale(float a) {}
  public void SetParent(Object a) {}
  public void set_flipX(bool a) {}
}
// ReSharper restore UnusedMember.Global
}
