/*
 * Keeps a set of background path terrains in step with a list of track points, rebuilding each
 * one's path when it is marked dirty or when a rebuild is forced. setDirty marks every terrain,
 * and regenerateBackgrounds then rebuilds at most one dirty terrain per call, or all of them when
 * forced. Each rebuild replaces the terrain's path vertices with the points, padded at both ends
 * and split into short segments, and sets the fill depth below the car.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Components;
using com.beltelor.TLPLib.Components.Interfaces;
using com.beltelor.TLPLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Endless
{
  public class BlockLevelBackgroundTerrains : MonoBehaviour, IMB_Awake
  {
    [SerializeField] [NotNull] private Ferr2DT_PathTerrain[] backgroundTerrains;
    [SerializeField] private float lastPartOffset = 100;
    [SerializeField] private float fillY = 300f;
    /// <summary>
    /// One flag per entry of backgroundTerrains, by index; Awake must run before setDirty or
    /// regenerateBackgrounds touch it.
    /// </summary>
    private bool[] dirty;

    public void Awake()
    {
      dirty = backgroundTerrains.map(_ => false);
    }

    public void setDirty()
    {
      for (var i = 0; i < dirty.Length; i++)
      {
        dirty[i] = true;
      }
    }

    /// <summary>
    /// Without force, it rebuilds only the first dirty terrain and returns true, which spreads the
    /// work across calls. With force, it rebuilds every terrain and returns false; it also returns
    /// false when nothing was dirty.
    /// </summary>
    public bool regenerateBackgrounds(List<Vector3> points, Vector2 carPos, bool force)
    {
      for (var i = 0; i < dirty.Length; i++)
      {
        if (dirty[i] || force)
        {
          dirty[i] = false;
          generateBackground(points, carPos, backgroundTerrains[i]);
          if (!force) return true;
        }
      }

      return false;
    }

    private void generateBackground(List<Vector3> points, Vector2 carPos, Ferr2DT_PathTerrain backgroundTerrain)
    {
      if (points.Count >= 1)
      {
        var verts = backgroundTerrain.Path.pathVerts;

        // Splits the gap from the last vertex into equal steps no longer than lastPartOffset. For
        // example, a gap of 250 with an offset of 100 gives ceil(2.5) = 3 steps of about 83.3. A
        // point equal to the last vertex gives a count of 0 and is skipped.
        void addVert(Vector2 vert)
        {
          if (verts.Count == 0)
          {
            verts.Add(vert);
          }
          else
          {
            var lastPos = verts.Last();
            var dist = Vector2.Distance(lastPos, vert);
            var dir = (vert - lastPos).normalized;
            var count = Mathf.CeilToInt(dist / lastPartOffset);
            for (var i = 1; i <= count; i++)
            {
              var addPos = lastPos + dir * dist * i / count;
              verts.Add(addPos);
            }
          }
        }

        verts.Clear();
        for (var i = 0; i < points.Count; i++)
        {
          var point = points[i];
          if (i == 0)
          {
            // Two lead-in vertices at x minus 2·lastPartOffset and minus lastPartOffset, so the
            // first point then adds one step of exactly lastPartOffset.
            for (var j = 2; j >= 1; j--) verts.Add(point - new Vector3(lastPartOffset * j, 0));
          }
          addVert(point);
          if (i == points.Count - 1)
          {
            for (var j = 1; j <= 2; j++) verts.Add(point + new Vector3(lastPartOffset * j, 0));
          }
        }

        // The fill edge sits a fixed fillY below the car's height at rebuild time, not below the
        // points.
        backgroundTerrain.fillY = carPos.y - fillY;
        backgroundTerrain.Build(skipCollider: false);
      }
    }
  }
}
