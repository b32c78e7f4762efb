/*
 * Feeds JSON strings through LORVARELConfigCreator.apply with a parser for the event whitelists,
 * and checks the outcomes. Valid input yields the Google Analytics whitelist. Broken JSON, or JSON
 * whose root is not an object, yields a parsing error, and a missing key yields a reading error.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.TLPLib.Configuration;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using Xunit;

namespace Game.Tests {
  public class RemoteConfigTests {
    class NoTiming : ITiming {
      public void openScope(string name) { }
      public void closeScope() { }
      public void scopeIteration() { }
      public IDisposable frameScope(string name) => null;
    }

    /// <summary>
    /// The parser reads the value at the event-whitelists path and turns it into an
    /// AnalyticsEventWhitelist.
    /// </summary>
    static readonly Config.Parser<object, AnalyticsEventWhitelist> whitelists =
      Config.configPathedParser("event-whitelists", Config.configParser).map(LORVARELConfig.parseAnalyticsEventWhitelists);

    static Either<ApplyError, AnalyticsEventWhitelist> apply(string json) =>
      LORVARELConfigCreator.apply(
        new ConfigJsonWithURL(json, new ConfigFetcher.UrlWithContext(
          new Uri("http://127.0.0.1/cfg.json"), ImmutableArray<Tpl<string, string>>.Empty, ImmutableArray<Tpl<string, string>>.Empty
        )),
        whitelists, new NoTiming()
      );

    [Fact]
    public void fetchedJsonBecomesSettingsAndBadJsonOrMissingKeysAreErrors() {
      var ok = apply("{\"event-whitelists\": {\"google-analytics\": [\"a\", \"b\", \"a\"]}}");
      // Converting to a sorted set removes order and the repeated "a", leaving exactly a and b.
      Assert.Equal(new[] { "a", "b" }, ok.rightValue.get.gaWhitelist.ToImmutableSortedSet());

      Assert.IsType<ConfigParsingError>(apply("{\"event-whitelists\": ").leftValue.get);
      Assert.IsType<ConfigParsingError>(apply("[1, 2]").leftValue.get);
      // This JSON is valid but misspells the key as event-whitelist, so reading the required path
      // fails.
      Assert.IsType<ConfigReadingError>(apply("{\"event-whitelist\": {}}").leftValue.get);
    }
  }
}
