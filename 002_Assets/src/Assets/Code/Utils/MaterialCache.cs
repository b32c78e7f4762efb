/*
 * Makes modified copies of materials and hands back the same copy for the same base material and
 * modification. The modify callback runs once, on each new copy.
 */
using System;
using System.Collections.Generic;
using com.beltelor.TLPLib.Data;
using UnityEngine;
// ReSharper disable All

namespace Assets.Code.Utils {
  public class MaterialCache<A>
  {
    public MaterialCache(Act<Material, A> modify) {
      this.modify = modify;
    }

    readonly Act<Material, A> modify;
    readonly List<MatEntry> list = new List<MatEntry>();

    public Material add(Material baseMat, A modification) {
      // Entries are keyed by the base material's instance id, so two materials with equal settings
      // still get separate copies.
      var baseMatId = baseMat.GetInstanceID();

      // Linear search; the modification type's Equals decides what counts as the same
      // modification.
      foreach (var entry in list)
        if (entry.baseMatId == baseMatId && entry.modification.Equals(modification))
          return entry.modifiedMat;

      var newEntry = new MatEntry {
        baseMatId = baseMatId,
        modification = modification
      };
      // HideAndDontSave keeps the copy out of the hierarchy and scene saves, and stops scene
      // unloads from freeing it.
      var mat = new Material(baseMat) {
        hideFlags = HideFlags.HideAndDontSave,
        name = baseMat.name + " (Cached)"
      };

      modify(mat, modification);
      newEntry.modifiedMat = mat;
      list.Add(newEntry);

      return newEntry.modifiedMat;
    }

    class MatEntry
    {
      public int baseMatId;
      public Material modifiedMat;
      public A modification;
    }
  }
}
