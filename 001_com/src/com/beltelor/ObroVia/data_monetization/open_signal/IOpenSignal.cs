namespace com.beltelor.ObroVia.data_monetization.open_signal {
  /// <summary>The OpenSignal data monetization SDK.</summary>
  public interface IOpenSignal {
  }
}
