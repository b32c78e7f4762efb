/*
 * Creates ObroVia with a recording analytics object, then taps the screen to check three things:
 * the debug console stays hidden when only the last tap of its eleven-tap sequence is wrong; it
 * opens on the full sequence; and, once open, it lists the App Version command and reported one
 * invocation event.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.TLPLib.Components.DebugConsole;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.ObroVia.Configuration;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class DebugConsoleTests {
    class Reported : LORVARELAnalytics {
      public readonly List<IAnalyticsEvent> events = new List<IAnalyticsEvent>();
      public LORVARELAnalyticsReport report(IAnalyticsEvent data) { events.Add(data); return new LORVARELAnalyticsReport(null); }
    }

    // A tap in an area of the screen split 2 x 2, numbered row by row from the bottom left.
    static void tap(int area) {
      // Area 3, for example, gives x = 1.5 * width / 2 and y = 1.5 * height / 2, the centre of the
      // top-right quarter; the two frames let the press be handled before the next tap.
      Input.press(new Vector3((area % 2 + 0.5f) * Screen.width / 2, (area / 2 + 0.5f) * Screen.height / 2));
      EngineHost.runFrames(2);
    }

    // ObroVia as the loader creates it registers the console's tap sequence.
    [Fact]
    public void theConsoleOpensOnItsTapSequenceWithTheGamesRegistrations() {
      EngineHost.reset();
      DConsole.instance.hide();
      var analytics = new Reported();
      new ObroVia(false, Future<LORVARELConfig>.unfulfilled, analytics, LORVARELAnalyticsSettings.instance);
      EngineHost.runFrames(1);
      var sequence = new[] { 0, 1, 3, 1, 0, 2, 3, 2, 3, 2, 3 };
      foreach (var area in sequence.Take(10)) tap(area);
      // The first ten taps match, but the eleventh lands in area 0 instead of 3.
      tap(0);
      Assert.False(DConsole.instance.isShown);

      // The whole sequence is then tapped again from its start.
      foreach (var area in sequence) tap(area);
      Assert.True(DConsole.instance.isShown);
      Assert.Contains(DConsole.instance.commands, c => c.ToString() == "ObroVia/App Version");
      Assert.Single(analytics.events.OfType<AE_DConsoleInvoked>());
      DConsole.instance.hide();
    }
  }
}
