/*
 * Spawns the prefab at this object's world position and rotation when it is destroyed, but only
 * while the play screen is in the PLAYING state.
 */
using Assets.Code.Screens;
using static Assets.Code.Screens.PlayScreen;
using static Assets.Code.Screens.PlayScreen.Init;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using UnityEngine;

namespace Assets.Code.Utils {
  public class SpawnOnDestroy : MonoBehaviour, IMB_OnDestroy, IMB_OnApplicationQuit {
    [SerializeField] GameObject prefab;
    bool isQuitting;

    public void OnDestroy() {
      // Spawn only when in play mode.
      if (isQuitting || !PlayScreen.instance.exists(ps =>
            ps.playState.value == PlayState.PLAYING
          )) return;
      
      var go = Instantiate(prefab);
      go.transform.localPosition = transform.position;
      go.transform.localRotation = transform.rotation;
    }

    public void OnApplicationQuit() {
      // Objects destroyed during application shutdown must not spawn new ones.
      isQuitting = true;
    }
  }
}
