/*
 * Maps an exact lowercase trigger name to the matching MascotTriggers value in an Option, giving
 * none for any other string.
 */
using com.beltelor.TLPLib.Functional;

namespace Assets.Code.Screens.enums { 
public class MascotTriggers2 {
  public static Option<MascotTriggers> getEnumFromString(string name) {
    switch (name) {
      case "eyes"  : return F.some(MascotTriggers.eyes);
      case "jump"  : return F.some(MascotTriggers.jump);
      case "sad"   : return F.some(MascotTriggers.sad);
      case "scale" : return F.some(MascotTriggers.scale);
      case "talk"  : return F.some(MascotTriggers.talk);

      // Matching is case-sensitive, so "Jump" or " jump" ends up here.
      default      : return F.none<MascotTriggers>();
    }
  }
}
}
