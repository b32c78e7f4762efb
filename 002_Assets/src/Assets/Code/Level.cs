/*
 * Holds a level's scene configuration: a lazily cached static instance, revive points from an
 * optional Ferr2D path, camera scaling options, and reward and advantage settings. Start puts
 * Default-layer path terrains in the active scene on the Terrain layer and strips x/y rotation
 * from collider-creating ones, then raises the static onLevelStart event. In the editor the revive
 * path is validated, and camera bounds and the bottom line are drawn when the object is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using Assets.Code.Transformers;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.unity_serialization;
using com.beltelor.TLPLib.Utilities;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code {
  [AdvancedInspector(true)]
  public class Level : MonoBehaviour, IMB_OnDestroy, IMB_OnDrawGizmosSelected, OnObjectValidate, IMB_Awake, IInspectorRunning {

    [UnityEngine.Serialization.FormerlySerializedAs("worldBindingLp")]
    [NotNull] [SerializeField] WorldBindingLevelPart _worldBindingLp;
    public WorldBindingLevelPart worldBindingLp => _worldBindingLp;

    /// <summary>
    /// Condition read by the Inspect attribute below, so finishDelaySeconds is tied to
    /// useFinishDelay in the inspector.
    /// </summary>
    bool useFinishDelayProp => useFinishDelay;
    [Inspect("useFinishDelayProp")] public float finishDelaySeconds = .5f;
    public bool playLevelFinishSound = true;
    public bool useFinishDelay;
    [Serializable]
    public class CoinsRewardOptions {
      [SerializeField] uint _additionalCoins;
      [SerializeField] bool _addCoinsForDistance = true;

      public bool addCoinsForDistance => _addCoinsForDistance;
      public uint additionalCoins => _additionalCoins;
    }
    [SerializeField] CoinsRewardOptions _coinsRewardOptions;
    public CoinsRewardOptions coinsRewardOptions => _coinsRewardOptions;

    [SerializeField]
    [Help(HelpType.Tooltip, "If player lost more times than the cap, player advantage will not increase.")]
    uint _playerAdvantageCap = 7;
    public uint playerAdvantageCap => _playerAdvantageCap;

    [NotNull] [SerializeField] UnityOptionFerr2DPath _revivePoints;
    [SerializeField] bool _reviveInPreviousSegment;
    public bool reviveInPreviousSegment => _reviveInPreviousSegment;

    /// <summary>
    ///   Below this line player and all current objects are destroyed.
    ///   Terrain uses Y(Z) coordinate for drawing.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("bottomLineZ")]
    public float bottomLineY;

    [Serializable] public class UnityOptionFerr2DPath : UnityOption<Ferr2D_Path> {}

    public Option<ImmutableArray<Vector2>> getRevivePoints {
      get {
        // None when no revive path is assigned; otherwise the path's local vertices are converted
        // to world space with its transform.
        return _revivePoints.value.map(path => {
          var unsortedVerts = 
            path.pathVerts
             .Select(v => (Vector2) path.transform.TransformPoint(v))
             .ToArray();
          // Revive points are returned in ascending x order.
          return
            unsortedVerts.Length > 0 && unsortedVerts[0].x > unsortedVerts[unsortedVerts.Length - 1].x
            ? unsortedVerts.Reverse().ToImmutableArray()
            : unsortedVerts.ToImmutableArray();
        });
      }
    }

    /// <summary>
    /// Yields errors only when a revive path is set and its vertices fail CarPathProgressManager's
    /// input check. The check sees local vertices, not the world-space ones getRevivePoints
    /// returns.
    /// </summary>
    public IEnumerable<ErrorMsg> onObjectValidate(UnityEngine.Object containingComponent) =>
      (
        from points in _revivePoints.value
        from err in CarPathProgressManager.ValidatedInput.create(points.pathVerts.ToImmutableArray()).leftValue
        select new ErrorMsg(err)
      ).asEnum();

    public UnityOptionCameraTracker cameraTracker;

    [SerializeField] CameraScaleMode _cameraScaleMode;
    public CameraScaleMode cameraScaleMode => _cameraScaleMode;

    [Serializable] public class UnityOptionCameraTracker : UnityOption<CameraTrackerBoundaries> {}

    [Serializable] public class CameraScaleMode {
      const float HORIZONTAL_FOV = 91.49284f;
      const float DEFAULT_FOV = 60;
      const float TARGET_ASPECT_RATIO = 16f / 9f;

      enum Mode : byte {
        Horizontal,
        Vertical
      }

      [SerializeField] Mode _mode;

      public static void resetValues(
        Camera camera, IRxRef<float> backgroundScale
      ) => apply(Mode.Horizontal, camera, backgroundScale);


      public void apply(Camera camera, IRxRef<float> backgroundScale) => 
        apply(_mode, camera, backgroundScale);

      /// <summary>
      /// Horizontal keeps the default 60° field of view and an unscaled background; Vertical
      /// derives both from the screen shape.
      /// </summary>
      static void apply(
        Mode mode, Camera camera, IRxRef<float> backgroundScale
      ) {
        switch (mode) {
          case Mode.Horizontal:
            camera.fieldOfView = DEFAULT_FOV;
            backgroundScale.value = 1;
            break;
          case Mode.Vertical:
            camera.fieldOfView = calculateVerticalFOV(camera);
            backgroundScale.value = calculateBackgroundScale();
            break;
          default:
            throw new ArgumentOutOfRangeException(nameof(mode), mode, null);
        }

        float calculateBackgroundScale() {
          // Screens at least 16:9 keep scale 1; narrower ones scale up by the shortfall, e.g. 4:3
          // gives 16/9 × 3/4 ≈ 1.33. This reads Screen, not the camera's aspect.
          if (Screen.width / (float) Screen.height >= TARGET_ASPECT_RATIO) {
            return 1;
          }
          return TARGET_ASPECT_RATIO * (Screen.height / (float) Screen.width);
        }
      }

      static float calculateVerticalFOV(Camera camera) {
        var horizontalFovRad = HORIZONTAL_FOV * Mathf.Deg2Rad;
        // Converts the fixed horizontal FOV into the vertical FOV that keeps it at the camera's
        // aspect: at 16:9 this is about 60°, matching DEFAULT_FOV, and at 4:3 about 75°.
        var verticalFov = 2 * Mathf.Atan(Mathf.Tan(horizontalFovRad / 2) / camera.aspect) * Mathf.Rad2Deg;
        return verticalFov;
      }
    }

    [Serializable] public struct CameraTrackerBoundaries {
      /// <summary>
      /// yOffset insets the blue scrolling lines drawn in OnDrawGizmosSelected from yMin and yMax.
      /// </summary>
      public float yMin, yMax, yOffset, xOffset;
    }


    static Level _instance;
    public static Level instance {
      get {
        // Unity's bool check is also false for a destroyed object, so a cached level from an
        // unloaded scene triggers a fresh scene search.
        if (!_instance) {
          _instance = FindObjectOfType<Level>();
          if (Log.d.isDebug()) 
            Log.d.debug($"Level instance is null or dead, tried to resolve, result={_instance}");
        }
        // Still returns null after logging, so callers must handle a missing level.
        if (!_instance) Log.d.error("Can't find level instance!");
        return _instance;
      }
    }

    /// <summary>
    /// Static, so handlers stay registered across levels until removed.
    /// </summary>
    public static event Act<Level> onLevelStart;

    [UsedImplicitly]
    public void Awake() {
    }


    public void OnDestroy() {
      // Clears the cache only if it points at this object, leaving a newer level's cache alone.
      if (_instance == this) _instance = null;
    }

    internal void Start() {
      foreach (var pathTerrain in SceneManager.GetActiveScene().findComponentsOfTypeAll<Ferr2DT_PathTerrain>()) {
        if (pathTerrain.gameObject.layer == unity_setting_handles.Layers.Default)
          pathTerrain.gameObject.layer = unity_setting_handles.Layers.Terrain;
        // Fix bad rotations.
        if (pathTerrain.createCollider) {
          var rotation = pathTerrain.transform.localRotation.eulerAngles;
          // Only collider-creating terrains are corrected; any x or y tilt is reset to zero while
          // z rotation is kept.
          if (rotation.x != 0 || rotation.y != 0) {
            if (Log.d.isInfo())
              Log.d.info($"Bad terrain rotation: {pathTerrain.name}, x={rotation.x} y={rotation.y}");
            pathTerrain.transform.localRotation =
              Quaternion.Euler(new Vector3(0f, 0f, rotation.z));
          }
        }
      }

      onLevelStart?.Invoke(this);
    }

    public void OnDrawGizmosSelected() {
      var o = cameraTracker.value;
      if (o.valueOut(out var boundaries)) drawCameraBoundaries(boundaries);

      Debug.DrawLine(new Vector3(-1000, bottomLineY, 1), new Vector3(1000, bottomLineY, 1), Color.red);

      void drawCameraBoundaries(CameraTrackerBoundaries bounds) {
        // The scrolling band is the bounds inset by yOffset at both ends: yMin 0, yMax 10, yOffset
        // 2 gives blue lines at 2 and 8.
        var scrollingYTop = bounds.yMin + bounds.yOffset;
        var scrollingYBottom = bounds.yMax - bounds.yOffset;
        Debug.DrawLine(new Vector3(-5000, bounds.yMin, 0), new Vector3(5000, bounds.yMin, 0), Color.green);
        Debug.DrawLine(new Vector3(-5000, bounds.yMax, 0), new Vector3(5000, bounds.yMax, 0), Color.green);
        Debug.DrawLine(new Vector3(-5000, scrollingYTop, 0), new Vector3(5000, scrollingYTop, 0), Color.blue);
        Debug.DrawLine(new Vector3(-5000, scrollingYBottom, 0), new Vector3(5000, scrollingYBottom, 0), Color.blue);
      }
    }


    /// <summary>
    /// Built on first access, snapshotting every Target found then together with its hitPoints_ at
    /// that moment.
    /// </summary>
    readonly LazyVal<ImmutableArray<Tpl<Target, int>>> targetsWithInitialHealth = F.lazy(
      () => FindObjectsOfType<Target>().Select(t => F.t(t, t.hitPoints_)).ToImmutableArray()
    );
    float newValue = 1;
    public void OnHeaderGUI() {
    }
    public void OnFooterGUI() { }
  }
}
