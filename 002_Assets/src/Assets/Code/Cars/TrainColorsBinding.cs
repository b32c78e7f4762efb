/*
 * Holds one material per wagon part, plus an optional body-sprite prefab, for
 * TrainWagonPartsBinding to read when it repaints a wagon.
 */
using com.beltelor.TLPLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.Cars {
  public class TrainColorsBinding : MonoBehaviour {
    public Material wheels;
    public Material wheelProtection;
    public Material bigRoof;
    public Material door;
    public Material frame;
    public Material halfWall;
    public Material box;
    public Material smallRoof;
    public Material trunk;

    public UnityOptionGameObject firstWagonBodySpritesPrefab;
  }
}
