/*
 * Fans out each analytics hit to every client in the array, in array order, passing the same data
 * object to each of them.
 */
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.GoogleAnalytics.Implementations {
  public class MultiGAClient : IGAClient {
    readonly IGAClient[] clients;

    public MultiGAClient(IGAClient[] clients) {
      // The array reference is kept as is, not copied; an empty array makes every call do nothing.
      this.clients = clients;
    }

    public void Event(GAEvent data) {
      foreach (var c in clients) c.Event(data);
    }

    public void AppView(GAAppView data) {
      foreach (var c in clients) c.AppView(data);
    }

    public void Item(GAItem data) {
      foreach (var c in clients) c.Item(data);
    }

    public void Timing(GATiming data) {
      foreach (var c in clients) c.Timing(data);
    }
  }
}
