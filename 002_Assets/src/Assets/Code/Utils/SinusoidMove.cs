/*
 * Moves the object back and forth between its start local position (or customPos) and that
 * position plus offset, following a sine of unscaled time. The phase is random unless setTimeShift
 * is called before Start.
 */
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
  public class SinusoidMove : MonoBehaviour, IMB_Start {
    [SerializeField] float speed = 1;
    [SerializeField] public Vector3 offset = new Vector3(5, 0, 0);
    public Option<Vector3> customPos = F.none<Vector3>();

    Vector3 from;

    float timeShift;
    bool timeshiftSet;
    bool started;

    public void Start() {
      from = transform.localPosition;
      started = true;
      if (!timeshiftSet)
        setTimeShift(Random.value);
    }

    internal void Update() {
      var start = customPos.isSome ? customPos.get : from;
      transform.localPosition = Vector3.Lerp(
        start, start+offset, (Mathf.Sin(Time.unscaledTime * speed + timeShift) + 1) * 0.5f
      );
    }

    public void setTimeShift(float t) {
      timeshiftSet = true;
      // t is a fraction of one cycle: 0.25 shifts the phase by a quarter period.
      timeShift = t * Mathf.PI * 2;
      // Once started, applies the new phase immediately instead of on the next frame.
      if (started) Update();
    }
  }
}
