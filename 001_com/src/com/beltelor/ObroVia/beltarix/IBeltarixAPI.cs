using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;

namespace com.beltelor.ObroVia.beltarix {
  /// <summary>The Beltarix SDK: ad mediation, an offerwall and cross promotion.</summary>
  public interface IBeltarixAPI {
    IBeltarixMediation mediation { get; }
    bool isCrossPromoAvailable();
    void showCrossPromo();
    /// <summary>Asking happens when this is first read; completes once the player answered.</summary>
    LazyVal<Future<Unit>> askForPermissions { get; }
  }

  public interface IBeltarixMediation {
    /// <summary>None when no video could be shown.</summary>
    Option<Future<BeltarixApi.AdCloseResult>> showVideo(string spotName);
    IRxVal<bool> videoAvailable { get; }
  }

  public interface IBeltarixOfferWall {
    bool isOfferwallAvailable();
    Future<BeltarixApi.FyberResult> showOfferWall();
  }

  /// <summary>An event for Beltarix's own analytics.</summary>
  public interface IBeltarixEvent {
  }

  /// <summary>A Beltarix event that goes to its TD analytics.</summary>
  public interface IBeltarixTDEvent : IBeltarixEvent { }
  /// <summary>A Beltarix event that goes to Facebook.</summary>
  public interface IBeltarixFBEvent : IBeltarixEvent { }

  public interface IBeltarixTDEvents {
  }

  public interface IBeltarixFBEvents {
  }
}
