/*
 * Turns any Firebase event into a FirebaseEvent by passing its name and parameters to
 * FirebaseEvent.a, which yields either a list of strings or the event.
 */
using System.Collections.Immutable;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.TLPLib.Functional;
using GenerationAttributes;

namespace com.beltelor.ObroVia.Analytics {
  public static class IConvertableToFirebaseEventExts {
    public static Either<ImmutableList<string>, FirebaseEvent> toFirebase(this IFirebaseEvent evt) {
      return FirebaseEvent.a(evt.eventName, evt.firebaseParams());
    }
  }
}
