using System.Collections.Generic;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>The list of our other games was opened, from the named screen.</summary>
  public class AE_XPromo_ListingOpened : ICrunchyEvent {
    /// <summary>What opened the list; the reported value is the member name.</summary>
    public enum Kind : byte { appLaunch }

    public readonly string fromScreen;
    public readonly Kind kind;

    public AE_XPromo_ListingOpened(string fromScreen, Kind kind) {
      this.fromScreen = fromScreen;
      this.kind = kind;
    }

    public CrunchyData crunchy => new CrunchyData(
      "xpromo_listing_opened",
      new Dictionary<string, string> {
        {"from_screen", fromScreen},
        {"kind", kind.ToString()}
      }
    );

    public override string ToString() => $"{nameof(AE_XPromo_ListingOpened)}({fromScreen}, {kind})";
  }

  /// <summary>One of our other games was opened or sent to the store from the list.</summary>
  public class AE_XPromo_Game : ICrunchyEvent {
    /// <summary>The reported value is the member name.</summary>
    public enum Kind : byte { opened_game, downloaded_game }

    public readonly Kind kind;
    public readonly string bundleId;

    public AE_XPromo_Game(Kind kind, string bundleId) {
      this.kind = kind;
      this.bundleId = bundleId;
    }

    public CrunchyData crunchy => new CrunchyData(
      "xpromo_game",
      new Dictionary<string, string> {
        {"kind", kind.ToString()},
        {"bundle_id", bundleId}
      }
    );

    public override string ToString() => $"{nameof(AE_XPromo_Game)}({kind}, {bundleId})";
  }
}
