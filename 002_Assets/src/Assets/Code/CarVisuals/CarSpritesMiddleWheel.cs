/*
 * Each frame, places this transform on the line between two wheel transforms and turns it along
 * that line, optionally copying the left wheel's spin to a third wheel.
 */
using AdvancedInspector;
using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.CarVisuals {
  [AdvancedInspector(true)]
  public class CarSpritesMiddleWheel : MonoBehaviour, IMB_Update {
    [SerializeField] Transform leftWheel;
    [SerializeField] Transform rightWheel;

    [SerializeField, Group("Optional")] Transform wheelToRotate;

    /** [0; 1] from left wheel to right wheel */
    [SerializeField] float positionRatio = 0.5f;

    public void Update() { run(); }

    [Inspect(Priority = 1)]
    void run() {
      var leftPos = leftWheel.localPosition;
      // Positions are local, so both wheels and this object should share a parent space.
      var line = rightWheel.localPosition - leftPos;
      transform.localPosition = leftPos + line * positionRatio;
      // With left (0,0) and right (2,2) at ratio 0.5, the position becomes (1,1) and the Z angle
      // atan2(2,2), which is 45 degrees.
      transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(line.y, line.x) * Mathf.Rad2Deg);

      if (wheelToRotate)
        wheelToRotate.localRotation = leftWheel.localRotation;
    }
  }
}
