/*
 * Swaps an ad view's image texture, unloading the previous texture before assigning the new one.
 */
using com.beltelor.ObroVia.lorvarel_adnet.views;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.ObroVia.lorvarel_adnet.controllers {
  public static class Utils {
    public static void cleanupView(LORVARELAdNetAdView view) {
      var image = view.image;
      // Unity's implicit bool check on the texture skips unloading when no texture is set.
      if (image.texture) Resources.UnloadAsset(image.texture);
      image.texture = null;
    }

    public static void updateViewTexture(LORVARELAdNetAdView view, Texture texture) {
      Utils.cleanupView(view);
      view.image.texture = texture;
    }
  }
}
