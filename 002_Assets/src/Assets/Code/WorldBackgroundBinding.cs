/*
 * Binds a world background to either a Sprite or a GameObject, labelling the Sprite case "Single
 * Sprite".
 */
using UnityEngine;

namespace Assets.Code {
  [System.Serializable]
  public class WorldBackgroundBinding : 
    com.beltelor.TLPLib.unity_serialization.UnityEither<
      Sprite, GameObject
    > {
    protected override AdvancedInspector.Description isADescription { get; } =
      new AdvancedInspector.Description("Single Sprite");
  }
}
