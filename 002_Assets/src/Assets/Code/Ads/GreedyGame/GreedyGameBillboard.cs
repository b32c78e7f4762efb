using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  public class GreedyGameBillboard : GreedyGameNativeAd {
    public enum NoFillMode {
      // Disables game object, so you could use unity normal
      // skybox mechanics.
      DisableGameObject,
      // Leaves default texture, so that you can change the 
      // texture in the editor at edit time.
      LeaveDefaultTexture
    }

    [SerializeField] NoFillMode noFillMode;

    public override IList<Texture2D> textureSource => textures;
    /// <summary>
    /// This list is shared by every billboard and is empty until code assigns it. While it is
    /// empty, each billboard takes the no-fill path.
    /// </summary>
    [System.NonSerialized] public static ImmutableList<Texture2D> textures = ImmutableList<Texture2D>.Empty;

    protected override void onNoTexture() {
      // LeaveDefaultTexture keeps the object active, so the sprite set in the editor stays
      // visible.
      if (noFillMode == NoFillMode.DisableGameObject) base.onNoTexture();
      else if (shouldLog) log("No texture, leaving default for game object");
    }
  }
}
