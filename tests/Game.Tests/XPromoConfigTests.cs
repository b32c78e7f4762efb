/*
 * Tests the cross-promotion config parser on JSON built by app(). parse reads the text as a
 * Config, then applies TLPXPromoConfig.parser with the base URL and the game's own bundle id.
 * Either failing step yields None. The test checks that the game's own entry is left out, and that
 * image names are joined to the base URL. It also checks that a broken entry fails the whole
 * config.
 */
using System.Linq;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;
using Xunit;

namespace Game.Tests {
  public class XPromoConfigTests {
    const string BASE = "https://xpromo.test/cfg/";

    /// <summary>
    /// extra is placed after promo-pics and before the closing brace, so it must begin with a
    /// comma. The doubled braces are literal braces in the interpolated strings.
    /// </summary>
    static string app(string pkg, string extra = "") =>
      $"{{\"name\": \"{pkg}\", \"icon\": \"https://xpromo.test/{pkg}.png\", \"description\": \"d\", \"tag-line\": \"t\"," +
      $" \"pkg\": \"{pkg}\", \"url\": \"https://store.test/{pkg}\", \"is-ad\": false," +
      $" \"promo-pics\": [{{\"main\": \"{pkg}-main.png\", \"thumb\": \"{pkg}-thumb.png\"}}]{extra}}}";

    // As ObroViaLoader.xpromoConfig reads a fetched config.
    static Option<TLPXPromoConfig> parse(string json) =>
      Config.parseJson(json).rightValue.flatMap(cfg =>
        cfg.eitherAs(TLPXPromoConfig.parser(new Url(BASE), F.some("com.self.game"))).rightValue);

    [Fact]
    public void theOtherGamesAreReadWithoutTheGameItselfAndABrokenEntryFailsTheConfig() {
      var config = parse($"{{\"apps\": [{app("com.self.game")}, {app("com.other.game", ", \"country-whitelist\": [\"LT\"]")}]}}").get;
      var other = config.apps.Single();
      Assert.Equal("com.other.game", other.bundleIdentifier);
      // The relative name com.other.game-thumb.png becomes BASE followed by that name.
      Assert.Equal(BASE + "com.other.game-thumb.png", other.promoImageUrls.Single().thumbnail.url);
      Assert.Equal(new[] { "LT" }, other.countryWhitelist.get);
      // The entry has no app-whitelist key, so appWhitelist is None.
      Assert.True(other.appWhitelist.isNone);
      Assert.Equal(BASE, config.shared.baseUrl.url);

      // Renaming the pkg key drops a key the entry is read with. The whole parse then gives None,
      // not a list without that app.
      Assert.True(parse($"{{\"apps\": [{app("com.other.game").Replace("\"pkg\"", "\"package\"")}]}}").isNone);

      // Apps seen on the first load start as not new; ones that come later are new.
      Assert.False(new XPromoGridButtonStatefulSettings(other, true, false).isNew.value);
      var later = parse($"{{\"apps\": [{app("com.third.game")}]}}").get.apps.Single();
      Assert.True(new XPromoGridButtonStatefulSettings(later, false, false).isNew.value);
    }
  }
}
