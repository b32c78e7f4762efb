/*
 * Toggles map fog blocks and resizes the scroll content to the block whose level range holds the
 * completed-level value, redone on each levelsCompleted update.
 */
using System;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Reactive;
using Assets.Code.Models;
using UnityEngine;

namespace Assets.Code.Screens.ScreenElements {
  class AdvancedMapFog : MonoBehaviour, IWorldBoundedScreenElement {
    [Serializable]
    internal class FogBlockData {
      public GameObject go;
      public int minLevel;
      public int maxLevel;
      public int scrollWidth;
    }
    public FogBlockData[] blockDatas;    
    public RectTransform scrollContent;

    public void init(WorldModel world) {
      world.levelsCompleted.subscribe(
          gameObject, level => {
            foreach (var bd in blockDatas) {
              // Both bounds are inclusive: level 5 matches 3..7 and 5..5.
              var inRange = level >= bd.minLevel && level <= bd.maxLevel;
              // A missing object still lets its range set the width.
              if (bd.go) {
                bd.go.SetActive(inRange);
              }

              // Across overlapping ranges the last match sets the width; with none it stays
              // unchanged.
              if (inRange) {
                scrollContent.sizeDelta = new Vector2(bd.scrollWidth, scrollContent.sizeDelta.y);
              }
            }
          }
      );
    }
  }
}
