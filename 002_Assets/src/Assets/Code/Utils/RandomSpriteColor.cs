/*
 * On Start, gives the sprite a random color between from and to, interpolating in HSV space when
 * hsv is set and converting back to RGB.
 */
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.Code.Utils {
  [RequireComponent(typeof(SpriteRenderer))]
  public class RandomSpriteColor : MonoBehaviour {
    public Color from;
    public Color to;
    public bool hsv = true;

    internal void Start() {
      var sr = GetComponent<SpriteRenderer>();
      var from = this.from;
      var to = this.to;
      if (hsv) {
        from = from.RGBToHSV();
        to = to.RGBToHSV();
      }
      var c = Color.Lerp(from, to, Random.value);
      if (hsv) c = ColorExts.HSVToRGB(c);
      sr.color = c;
    }
  }
}
