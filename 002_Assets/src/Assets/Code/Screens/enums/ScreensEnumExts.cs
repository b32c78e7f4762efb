/*
 * Parses screen display names into ScreensEnum values. The Either form carries an error message,
 * and the Option form drops that message. A Str instance renders a value by its enum identifier.
 */
using com.beltelor.TLPLib.Data.typeclasses;
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Screens.enums {
  public static class ScreensEnumExts {
    /// <summary>
    /// Keeps only the Right side of the Either version, so an unknown name yields none and its
    /// message is lost.
    /// </summary>
    public static Option<ScreensEnum> parseScreensEnum(this string name) =>
      parseScreensEnumE(name).rightValue;

    public static Either<string, ScreensEnum> parseScreensEnumE(this string name) {
      switch (name) {
        case "Start": return Either<string, ScreensEnum>.Right(ScreensEnum.Start);
        case "Car Select": return Either<string, ScreensEnum>.Right(ScreensEnum.CarSelect);
        case "Level Select": return Either<string, ScreensEnum>.Right(ScreensEnum.LevelSelect);
        case "World Select": return Either<string, ScreensEnum>.Right(ScreensEnum.WorldSelect);
        case "World Unlock": return Either<string, ScreensEnum>.Right(ScreensEnum.WorldUnlock);
        case "No Ads": return Either<string, ScreensEnum>.Right(ScreensEnum.NoAds);
        case "Play": return Either<string, ScreensEnum>.Right(ScreensEnum.Play);
        case "Level Finished": return Either<string, ScreensEnum>.Right(ScreensEnum.LevelFinished);
        case "Parental Gate": return Either<string, ScreensEnum>.Right(ScreensEnum.ParentalGate);
        case "Settings": return Either<string, ScreensEnum>.Right(ScreensEnum.Settings);
        // Names must match exactly, including spaces. For example, "CarSelect" lands here and
        // gives Left "Unknown screen name 'CarSelect'".
        default: return Either<string, ScreensEnum>.Left($"Unknown screen name '{name}'");
      }

    }

    /// <summary>
    /// Prints the enum identifier, so ScreensEnum.CarSelect becomes "CarSelect", which the parser
    /// above rejects.
    /// </summary>
    public static readonly Str<ScreensEnum> str = new Str.LambdaStr<ScreensEnum>((ScreensEnum a) => a.ToString());
  }
}
