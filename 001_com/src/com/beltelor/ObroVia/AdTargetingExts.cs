/*
 * Converts Age and Gender values, plain or wrapped in Option, into ints, java.lang.Integer objects
 * or strings for passing to Java calls.
 */
using com.beltelor.TLPLib.Android.Bindings.java.lang;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.ObroVia {
  public static class AdTargetingExts {
    public static int toJava(this Age age) =>
      age.value.toIntClamped();

    public static UnityEngine.AndroidJavaObject toJava(this Option<Age> ageOpt) =>
      ageOpt.fold(null as UnityEngine.AndroidJavaObject, age => new Integer(age.toJava()).java);

    public static string toJava(this Gender gender) => Gender_.str.asString(gender);
    public static string toJava(this Option<Gender> genderOpt) => genderOpt.fold(null as string, toJava);
  }
}
