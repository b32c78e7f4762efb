/*
 * Gives each gender a lowercase text: Male gives "male" and any other value gives "female".
 */
using com.beltelor.TLPLib.Data.typeclasses;

namespace com.beltelor.TLPLib.Data {
  public enum Gender : byte { Male, Female }

  public static class Gender_ {
    public static readonly Str<Gender> str = new Str.LambdaStr<Gender>(g => g == Gender.Male ? "male" : "female");
  }
}
