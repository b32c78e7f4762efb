/*
 * Holds a notification's title and body text as an immutable pair, with a hand-written ToString
 * that shows both fields.
 */
using GenerationAttributes;

namespace com.beltelor.ObroVia.LocalNotifications {
  [Record(GenerateToString = true)]
  public partial struct NotificationTexts {
    public readonly string title;
    public readonly string text;

    public NotificationTexts(string title, string text) {
      this.title = title;
      this.text = text;
    }

    public override string ToString() => $"{nameof(NotificationTexts)}(title: {title}, text: {text})";
  }
}
