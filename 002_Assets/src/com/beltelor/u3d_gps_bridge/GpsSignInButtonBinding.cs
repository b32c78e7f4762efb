/*
 * Unity component holding a sign-in button's icon and click forwarder, which the nested Init class
 * wires up from outside. Init exposes the forwarder's click stream, activates the icon, and builds
 * its animation from the function passed in. It then subscribes to the signed-in value, passing
 * the button's GameObject. When signed in, the animation stops and the icon is reset. When signed
 * out, the animation plays.
 */
using System;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  using com.beltelor.TLPLib.Reactive;
  public class GpsSignInButtonBinding : MonoBehaviour {
    [SerializeField, NotNull] GameObject _signInButtonIcon;
    [SerializeField, NotNull] UIClickForwarder _onClick;

    public class Init {
      [HideInInspector]
      public readonly IObservable<Unit> onClick;

      public Init(
        GpsSignInButtonBinding backing, IRxVal<bool> userSignedIn,
        Fn<Transform, TweenManager> gpsButtonIconAnimationFn
      ) {
        onClick = backing._onClick.onClick;
        // We need to activate GameObject if we're going to animate it
        var icon = backing._signInButtonIcon;
        icon.SetActive(true);
        // The animation function receives the icon's transform, so it animates only the icon, not
        // the whole button.
        var gpsButtonIconAnimation = gpsButtonIconAnimationFn(icon.transform);

        userSignedIn.subscribe(backing.gameObject, signedIn => {
          if (Log.d.isDebug()) Log.d.debug($"{nameof(GpsSignInButtonBinding)} {nameof(userSignedIn)}: {signedIn}");
          if (signedIn) {
            gpsButtonIconAnimation.stop();
            // Rotation goes back to identity after stopping, in case the animation left the icon
            // turned part-way.
            icon.transform.localRotation = Quaternion.identity;
          }
          else {
            gpsButtonIconAnimation.play(true);
          }
        });
      }
    }
  }
}
