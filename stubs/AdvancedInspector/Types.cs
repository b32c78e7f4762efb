// Stand-in for Advanced Inspector (an editor inspector extension): its component base class, its
// serializable dictionary, its float range and its inspector label.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdvancedInspector {
  // A MonoBehaviour that the inspector can create inside another object's field.
  public abstract class ComponentMonoBehaviour : MonoBehaviour {
    protected virtual void Reset() { }
  }

  // A dictionary that the engine serializes.
  [Serializable]
  public class UDictionary<TKey, TValue> : IDictionary<TKey, TValue> {
    readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

    public TValue this[TKey key] { get => dictionary[key]; set => dictionary[key] = value; }
    public ICollection<TKey> Keys => dictionary.Keys;
    public ICollection<TValue> Values => dictionary.Values;
    public int Count => dictionary.Count;
    public bool IsReadOnly => false;
    public void Add(TKey key, TValue value) => dictionary.Add(key, value);
    public void Add(KeyValuePair<TKey, TValue> item) => dictionary.Add(item.Key, item.Value);
    public void Clear() => dictionary.Clear();
    public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>) dictionary).Contains(item);
    public bool ContainsKey(TKey key) => dictionary.ContainsKey(key);
    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) =>
      ((ICollection<KeyValuePair<TKey, TValue>>) dictionary).CopyTo(array, arrayIndex);
    public bool Remove(TKey key) => dictionary.Remove(key);
    public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>) dictionary).Remove(item);
    public bool TryGetValue(TKey key, out TValue value) => dictionary.TryGetValue(key, out value);
    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => dictionary.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => dictionary.GetEnumerator();
  }

  // A range between a min and a max value, edited in the inspector within [RangeValue]'s limits.
  [Serializable]
  public struct RangeFloat {
    public float min;
    public float max;

    public RangeFloat(float min, float max) {
      this.min = min;
      this.max = max;
    }
  }

  // The name the inspector shows for an item.
  public class Description {
    public string Name { get; }

    public Description(string name) { Name = name; }
  }
}
