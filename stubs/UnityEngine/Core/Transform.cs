// Stand-in for the Unity engine: Transform and RectTransform (parent, children, local and world TRS).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    internal Transform _parent;
    internal readonly List<Transform> children = new List<Transform>();
    Vector3 _localPosition;
    Quaternion _localRotation = Quaternion.identity;
    Vector3 _localScale = Vector3.one;

    internal Transform() { }

    internal void takeOver(Transform old) {
      gameObject = old.gameObject;
      _parent = old._parent; _localPosition = old._localPosition; _localRotation = old._localRotation; _localScale = old._localScale;
      children.AddRange(old.children);
      foreach (var c in children) c._parent = this;
      if (_parent != null) _parent.children[_parent.children.IndexOf(old)] = this;
      old.destroyed = true;
    }

    public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
    public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
    public Vector3 localScale { get => _localScale; set => _localScale = value; }
    public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

    // world = the parent's TRS applied to the local one
    public Vector3 position {
      get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
      set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation {
      get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
      set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    /// <summary>
    /// World scale here is the component-wise product of the local scales up the chain, with
    /// rotation ignored; Unity takes rotation into account, so a child turned 90° about z under a
    /// parent scaled (2,1,1) gives (2,1,1) here but about (1,2,1) in Unity.
    /// </summary>
    public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

    public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
    public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

    public Vector3 TransformPoint(Vector3 p) {
      var v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
      return _parent == null ? v : _parent.TransformPoint(v);
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
      if (_parent != null) p = _parent.InverseTransformPoint(p);
      var v = Quaternion.Inverse(_localRotation) * (p - _localPosition);
      return new Vector3(div(v.x, _localScale.x), div(v.y, _localScale.y), div(v.z, _localScale.z));
    }
    static float div(float a, float b) => b == 0 ? 0 : a / b;
    public Vector3 TransformDirection(Vector3 d) => rotation * d;

    public void Translate(Vector3 translation) => position += TransformDirection(translation);
    public void Rotate(Vector3 eulers, Space relativeTo) {
      var q = Quaternion.Euler(eulers);
      if (relativeTo == Space.Self) _localRotation = _localRotation * q;
      else rotation = q * rotation;
    }
    public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
    public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
    public void Rotate(Vector3 axis, float angle) => _localRotation = _localRotation * Quaternion.angleAxis(angle, axis);
    public void LookAt(Vector3 worldPosition, Vector3 worldUp) =>
      rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays) {
      for (var t = p; t != null; t = t._parent) if (t == this) return;
      var wasActive = gameObject.activeInHierarchy;
      Vector3 pos = position, scale = lossyScale; var rot = rotation;
      _parent?.children.Remove(this);
      _parent = p;
      p?.children.Add(this);
      if (worldPositionStays) {
        position = pos; rotation = rot;
        var ps = p == null ? Vector3.one : p.lossyScale;
        _localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
      }
      if (wasActive != gameObject.activeInHierarchy) EngineHost.refreshHierarchy(gameObject);
    }

    public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);
    public void SetSiblingIndex(int index) {
      if (_parent == null) return;
      var list = _parent.children;
      list.Remove(this);
      list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
    }
    public void SetAsFirstSibling() => SetSiblingIndex(0);
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
  }

  public enum Space { World, Self }

  public sealed class RectTransform : Transform {
    public enum Axis { Horizontal, Vertical }

    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

    Rect parentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
    static Vector2 scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);

    // where the anchors put the pivot inside the parent's rect
    Vector2 anchorReference {
      get {
        var pr = parentRect;
        var a = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
        return pr.min + scale(pr.size, a);
      }
    }

    public Rect rect {
      get {
        var size = sizeDelta + scale(anchorMax - anchorMin, parentRect.size);
        return new Rect(-scale(pivot, size), size);
      }
    }
    public Vector2 anchoredPosition {
      get => (Vector2) localPosition - anchorReference;
      set { var r = anchorReference; localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
    }

    public void SetSizeWithCurrentAnchors(Axis axis, float size) {
      var sd = sizeDelta; var ps = parentRect.size;
      if (axis == Axis.Horizontal) sd.x = size - ps.x * (anchorMax.x - anchorMin.x);
      else sd.y = size - ps.y * (anchorMax.y - anchorMin.y);
      sizeDelta = sd;
    }

    public void GetWorldCorners(Vector3[] corners) {
      var r = rect;
      corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
      corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
    }
  }
}
