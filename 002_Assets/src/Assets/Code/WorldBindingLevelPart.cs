using System;
using System.Collections.Generic;
using Assets.modules.module_sounds;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// The look of a world's levels: for each asset type key, the terrain materials, prefabs, sprites
  /// and sounds a level's swappers pick from, and the splash particles a tagged collider makes.
  /// </summary>
  public class WorldBindingLevelPart : MonoBehaviour {
    [Serializable] public struct Ferr2DMatArray { public Ferr2DT_TerrainMaterial[] array; }
    [Serializable] public struct SpriteArray { public Sprite[] array; }
    [Serializable] public struct SoundInfoArray { public SoundInfo[] array; }
    [Serializable] public struct PrefabAndScaleArray { public PrefabAndScale[] array; }

    /// <summary>A prefab with the scale it is spawned at.</summary>
    [Serializable]
    public struct PrefabAndScale {
      [SerializeField] GameObject _prefab;
      [SerializeField] Vector3 _scale;

      public GameObject instantiate(Transform parent) {
        var go = Instantiate(_prefab, parent, false);
        go.transform.localScale = _scale == Vector3.zero ? Vector3.one : _scale;
        return go;
      }
    }

    /// <summary>Particles spawned when a collider with this tag splashes.</summary>
    [Serializable]
    public struct SplashParticleData {
      public string tag;
      public GameObject particle;
      public float emitCountMultiplier;
    }

    [Serializable] struct Ferr2DMatEntry { public string type; public Ferr2DMatArray value; }
    [Serializable] struct SpriteEntry { public string type; public SpriteArray value; }
    [Serializable] struct SoundInfoEntry { public string type; public SoundInfoArray value; }
    [Serializable] struct PrefabEntry { public string type; public PrefabAndScaleArray value; }

    [SerializeField] Ferr2DMatEntry[] _ferrMats = new Ferr2DMatEntry[0];
    [SerializeField] SpriteEntry[] _sprites = new SpriteEntry[0];
    [SerializeField] SoundInfoEntry[] _sounds = new SoundInfoEntry[0];
    [SerializeField] PrefabEntry[] _prefabs = new PrefabEntry[0];

    Dictionary<string, Ferr2DMatArray> _assetSwapFerrMat;
    Dictionary<string, SpriteArray> _assetSwapSprites;
    Dictionary<string, SoundInfoArray> _assetSwapSoundInfo;
    Dictionary<string, PrefabAndScaleArray> _assetSwapPrefabsWithScale;

    public IDictionary<string, Ferr2DMatArray> assetSwapFerrMat =>
      _assetSwapFerrMat ?? (_assetSwapFerrMat = toDict(_ferrMats, _ => _.type, _ => _.value));
    public IDictionary<string, SpriteArray> assetSwapSprites =>
      _assetSwapSprites ?? (_assetSwapSprites = toDict(_sprites, _ => _.type, _ => _.value));
    public IDictionary<string, SoundInfoArray> assetSwapSoundInfo =>
      _assetSwapSoundInfo ?? (_assetSwapSoundInfo = toDict(_sounds, _ => _.type, _ => _.value));
    public IDictionary<string, PrefabAndScaleArray> assetSwapPrefabsWithScale =>
      _assetSwapPrefabsWithScale ?? (_assetSwapPrefabsWithScale = toDict(_prefabs, _ => _.type, _ => _.value));

    /// <summary>A later entry with the same type key replaces an earlier one.</summary>
    static Dictionary<string, V> toDict<E, V>(E[] entries, Func<E, string> key, Func<E, V> value) {
      var dict = new Dictionary<string, V>();
      foreach (var e in entries) dict[key(e)] = value(e);
      return dict;
    }
  }
}
