/*
 * Either starts the SDK with a token, a tag and optional player details, or deactivates it.
 */
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia.data_monetization.twine {
  /// <summary>The Twine data monetization SDK.</summary>
  public interface ITwine {
    void init(
      bool enableTestMode, string tag, string token, Option<int> birthYear, Option<Gender> gender,
      Option<string> emailOpt, Option<bool> wifiOnly, Option<int> signalQueueSize
    );
    void deactivate();
  }
}
