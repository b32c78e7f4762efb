/*
 * One shared IGAClient whose four methods discard their argument; it is reached only through the
 * static instance because the constructor is private.
 */
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.GoogleAnalytics.Implementations {
  public class GAClientNoOpImpl : IGAClient {
    private GAClientNoOpImpl() { }

    public void Event(GAEvent a) { }
    public void AppView(GAAppView a) { }
    public void Item(GAItem a) { }
    public void Timing(GATiming a) { }

    public static readonly GAClientNoOpImpl instance = new GAClientNoOpImpl();
  }
}
