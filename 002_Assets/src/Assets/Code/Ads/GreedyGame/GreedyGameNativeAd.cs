/*
 * Once the play screen is initialized, picks a random texture from the list a subclass supplies
 * and puts it on a sprite. An empty list calls onNoTexture, which subclasses may override; by
 * default it hides the object. Logging happens only at verbose level.
 */
using System.Collections.Generic;
using Assets.Code.Screens;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using UnityEngine;

namespace Assets.Code.Ads.GreedyGame {
  public abstract class GreedyGameNativeAd : MonoBehaviour, IMB_Awake {
    [SerializeField] SpriteRenderer spriteToReplace;

    public abstract IList<Texture2D> textureSource { get; }

    public void Awake() => 
      PlayScreen.onPlayScreenInitialized(ps => {
        // random() returns an option, and it is empty when textureSource has no items, which leads
        // to the else branch.
        var textureOpt = textureSource.random();
        if (textureOpt.isSome) {
          var texture = textureOpt.get;
          spriteToReplace.replaceSpriteTexture(texture);
          if (shouldLog) Log.d.verbose($"Replaced texture with {texture}");
        }
        else onNoTexture();
      });

    protected virtual void onNoTexture() {
      gameObject.SetActive(false);
      if (shouldLog) log("No texture, disabling game object.");
    }

    protected bool shouldLog => Log.d.isVerbose();
    protected void log(object o) => Log.d.verbose($"[{nameof(GreedyGameNativeAd)}|{name}] {o}");
  }
}
