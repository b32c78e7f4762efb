/*
 * Defines one session keep-alive event shared by two analytics backends: an abstract base holds
 * the event name, and each subclass is a singleton that converts it for its backend. The Google
 * Analytics form returns one cached event, while the Crunchy form builds new parameterless data on
 * every read.
 */
using com.beltelor.GoogleAnalytics;

namespace com.beltelor.ObroVia.Analytics {
  public abstract class AE_SessionKeepAlive : IAnalyticsEvent {
    public const string EVENT_NAME = "session_keep_alive";
  }

  public class AE_GASessionKeepAlive : AE_SessionKeepAlive, IConvertableToGAEvent {
    private AE_GASessionKeepAlive() { }
    public static readonly AE_GASessionKeepAlive instance = new AE_GASessionKeepAlive();

    public string eventName { get { return EVENT_NAME; } }
    
    private static readonly GAEvent gaEvent = new GAEvent(EVENT_NAME);
    public GAEvent toGA() { return gaEvent; }
  }

  public class AE_CrunchySessionKeepAlive : AE_SessionKeepAlive, ICrunchyEvent {
    private AE_CrunchySessionKeepAlive() { }
    public static readonly AE_CrunchySessionKeepAlive instance = new AE_CrunchySessionKeepAlive();
    
    public CrunchyData crunchy {
      get { return new CrunchyData(EVENT_NAME, CrunchyData.emptyParams); }
    }
  }
}
