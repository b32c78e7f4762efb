namespace com.beltelor.TLPLib.Data {
  /// <summary>Who made the device and which model it is.</summary>
  public struct DeviceInfo {
    public readonly string manufacturer, modelCode;

    public override string ToString() => $"{nameof(DeviceInfo)}({manufacturer}, {modelCode})";
  }
}
