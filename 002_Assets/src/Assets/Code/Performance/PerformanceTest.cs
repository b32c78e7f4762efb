using com.beltelor.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Performance {
  /// <summary>Logs the average frame rate every few seconds while the game runs in the editor.</summary>
  public class PerformanceTest : MonoBehaviour, IMB_Update {
    const float REPORT_EVERY_SECONDS = 10;

    float elapsed;
    int frames;

    public void Update() {
      elapsed += Time.unscaledDeltaTime;
      frames++;
      if (elapsed < REPORT_EVERY_SECONDS) return;
      Debug.Log($"[{nameof(PerformanceTest)}] {frames / elapsed:F1} fps over the last {elapsed:F1}s");
      elapsed = 0;
      frames = 0;
    }
  }
}
