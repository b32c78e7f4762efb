namespace com.beltelor.ObroVia.tesonet {
  /// <summary>The Tesonet SDK (see Tesonet.instance).</summary>
  public interface ITesonet {
    void init(string clientId);
  }
}
