/*
 * Records one step of a loading sequence, together with the device model, graphics device name and
 * OS version, as an analytics event named loader-funnel whose fields are all strings. The values
 * are fixed at construction, and crunchy builds a fresh payload each time it is read.
 */
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  public class AE_LoaderFunnel : ICrunchyEvent, IAnalyticsEvent {
    readonly string 
      deviceModel, graphicsDeviceName, osVersion,
      stepName;
    readonly int stepIndex, timeTakenMs;

    public AE_LoaderFunnel(
      string deviceModel, string graphicsDeviceName, string osVersion,
      string stepName, int stepIndex, int timeTakenMs
    ) {
      this.deviceModel = deviceModel;
      this.graphicsDeviceName = graphicsDeviceName;
      this.osVersion = osVersion;
      this.stepName = stepName;
      this.stepIndex = stepIndex;
      this.timeTakenMs = timeTakenMs;
    }

    /// <summary>
    /// Integer fields pass through Str.s, so a stepIndex of 3 and a timeTakenMs of 1250 are sent as
    /// text under step_index and time_taken_ms.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      "loader-funnel",
      ImmutableArray.Create(
        F.kv("device_model", Str.s(deviceModel)),
        F.kv("graphics_device_name", Str.s(graphicsDeviceName)),
        F.kv("os_version", Str.s(osVersion)),
        F.kv("step_name", Str.s(stepName)),
        F.kv("step_index", Str.s(stepIndex)),
        F.kv("time_taken_ms", Str.s(timeTakenMs))
      )
    );

    public override string ToString() =>
      "AE_Generic[" +
      $"{nameof(deviceModel)}: {deviceModel}, " +
      $"{nameof(graphicsDeviceName)}: {graphicsDeviceName}, " +
      $"{nameof(osVersion)}: {osVersion}, " +
      $"{nameof(stepName)}: {stepName}, " +
      $"{nameof(stepIndex)}: {stepIndex}, " +
      $"{nameof(timeTakenMs)}: {timeTakenMs}" +
      "]";
  }
}
