/*
 * Keeps the player's set of unlocked mining tools as a stored, observable immutable set, with each
 * tool written as one byte. Callers check a tool with has, add one with addItem and watch changes
 * through set. The static constructor adds debug console commands to unlock every tool, clear the
 * set or log it.
 */
using System;
using System.Collections.Immutable;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Components.DebugConsole;
using UnityEngine;

namespace Code.Blocks {
  public static class MiningTools {
    public enum MiningTool : byte {
      Pickaxe, Axe, Shovel, WaterBucket, LavaBucket
    }
    
    /// <summary>
    /// Converts each tool to and from its byte value by a plain cast, so reordering the enum
    /// changes what stored bytes mean.
    /// </summary>
    static readonly ISerializedRW<MiningTool> serializedRw =
      SerializedRW.mapTry(SerializedRW.byte_, (byte u) => (MiningTool) u, (MiningTool an) => (byte) an);
    
    static readonly PrefVal<ImmutableHashSet<MiningTool>> _set = PrefVal
      .player.hashSet("Mining item list", serializedRw);
    public static IRxVal<ImmutableHashSet<MiningTool>> set => _set;

    public static bool has(MiningTool type) => _set.value.Contains(type);

    /// <summary>
    /// Adding a tool that is already present yields an equal set, so repeated unlocks are harmless.
    /// </summary>
    public static void addItem(MiningTool item) =>
      _set.value = _set.value.Add(item);

    static MiningTools() {
      var reg = DConsole.instance.registrarFor("MiningTools");
      reg.register("Unlock all tools", () => {
        addItem(MiningTool.Pickaxe);
        addItem(MiningTool.Axe);
        addItem(MiningTool.Shovel);
        addItem(MiningTool.WaterBucket);
        addItem(MiningTool.LavaBucket);
      });
      reg.register("Clear all tools", () => _set.clear());
      reg.register("Log current tools", () =>
        Debug.Log($"MiningTools: {_set.value.mkStringEnum(", ")}")
      );
    }
  }
}
