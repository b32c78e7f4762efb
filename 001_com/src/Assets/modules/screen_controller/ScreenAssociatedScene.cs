/*
 * Hides and restores one scene's root objects by switching their active state, remembering which
 * roots it turned off so that unhide restores exactly those.
 */
using System.Linq;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.modules.screen_controller {
  public class ScreenAssociatedScene : IScreenAssociatedScene {
    public RuntimeSceneRef sceneRef { get; }
    public override string ToString() => $"{nameof(ScreenAssociatedScene)}[" +
                                         $"{sceneRef}, " +
                                         $"{nameof(disabledRootObjects)}: {disabledRootObjects.map(_ => _.mkStringEnum())}]";

    /// <summary>
    /// Some while hidden, holding the roots this object deactivated; None while shown.
    /// </summary>
    private Option<GameObject[]> disabledRootObjects = Option<GameObject[]>.None;

    public ScreenAssociatedScene(RuntimeSceneRef sceneRef) {
      this.sceneRef = sceneRef;
    }

    /// <summary>This scene as a screen's associated scene.</summary>
    public Option<IScreenAssociatedScene> someI() => F.some<IScreenAssociatedScene>(this);

    public void hide(ILog log) {
      if (log.isDebug()) log.debug($"Hiding {this}");
      // Only roots active at hide time are recorded, so roots already inactive stay inactive after
      // unhide; hiding twice only logs a warning.
      if (disabledRootObjects.isNone) {
        GameObject[] disabled = SceneManager
                                .GetSceneByPath(sceneRef.scenePath).GetRootGameObjects()
                                .Where(obj => obj.activeSelf).ToArray();
        foreach (GameObject root in disabled) {
          root.SetActive(false);
        }
        disabledRootObjects = disabled.some();
        if (log.isDebug()) log.debug($"Hidden {this}");
      } else {
        if (log.isWarn()) log.warn($"Trying to hide already hidden scene ({sceneRef.sceneName})");
      }
    }

    public void unhide(ILog log) {
      if (log.isDebug()) log.debug($"Unhiding {this}");

      if (disabledRootObjects.isSome) {
        foreach (GameObject root in disabledRootObjects.get) {
          // Skips roots destroyed while hidden, which Unity's bool conversion reports as false.
          if (root) {
            root.SetActive(true);
          }
        }
        // Cleared so the next hide records the roots again; unhide while not hidden does nothing.
        disabledRootObjects = disabledRootObjects.none;
        if (log.isDebug()) log.debug($"Unhidden {this}");
      }
    }
  }
}
