/*
 * Picks a random notification title and a random body from two serialized lists. Any failure, such
 * as an empty list, falls back to the given defaults.
 */
using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.validations;
using UnityEngine;

namespace Assets.Code.Daily {
  [System.Serializable]
  public class NotificationTextsLists {
    [SerializeField, NonEmpty] List<string> titles;
    [SerializeField, NonEmpty] List<string> texts;

    public NotificationTexts randomLocalNotificationText(string defaultTitle, string defaultText) {
      try {
        // Title and text are drawn independently, so any title can pair with any text.
        var title = titles.random().getOrThrow($"{nameof(WorldBinding)}#{nameof(titles)} is empty!");
        var text = texts.random().getOrThrow($"{nameof(WorldBinding)}#{nameof(texts)} is empty!");
        return new NotificationTexts(title, text);
      }
      catch (Exception e) {
        // Logged, not rethrown, so callers always get a NotificationTexts back.
        Log.d.error(e);
        return new NotificationTexts(defaultTitle, defaultText);
      }
    }
  }
}
