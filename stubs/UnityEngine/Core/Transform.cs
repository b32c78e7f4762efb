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

    public bool hasChanged { get; set; }
    public Vector3 localPosition { get => _localPosition; set { _localPosition = value; hasChanged = true; } }
    public Quaternion localRotation { get => _localRotation; set { _localRotation = value; hasChanged = true; } }
    public Vector3 localScale { get => _localScale; set { _localScale = value; hasChanged = true; } }
    public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

    public Vector3 position {
      get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
      set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Quaternion rotation {
      get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
      set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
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
      return inverseScale(Quaternion.Inverse(_localRotation) * (p - _localPosition));
    }
    public Vector3 TransformDirection(Vector3 d) => rotation * d;
    public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
    public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
    public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);
    Vector3 inverseScale(Vector3 v) => new Vector3(
      _localScale.x == 0 ? 0 : v.x / _localScale.x, _localScale.y == 0 ? 0 : v.y / _localScale.y, _localScale.z == 0 ? 0 : v.z / _localScale.z);

    public void Translate(Vector3 translation) => Translate(translation, Space.Self);
    public void Translate(Vector3 translation, Space relativeTo) =>
      position += relativeTo == Space.World ? translation : TransformDirection(translation);
    public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
    public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
    public void Rotate(Vector3 eulers, Space relativeTo) {
      var q = Quaternion.Euler(eulers);
      if (relativeTo == Space.Self) localRotation = _localRotation * q;
      else rotation = q * rotation;
    }
    public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
    public void Rotate(Vector3 axis, float angle) => localRotation = _localRotation * Quaternion.AngleAxis(angle, axis);
    public void LookAt(Transform target) => LookAt(target.position);
    public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

    public Transform parent { get => _parent; set => SetParent(value, true); }
    public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays) {
      if (p == this || (p != null && p.IsChildOf(this))) return;
      var wasActive = gameObject.activeInHierarchy;
      Vector3 pos = position, scale = lossyScale; var rot = rotation;
      _parent?.children.Remove(this);
      _parent = p;
      p?.children.Add(this);
      if (worldPositionStays) {
        position = pos; rotation = rot;
        var ps = p == null ? Vector3.one : p.lossyScale;
        localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
      }
      if (wasActive != gameObject.activeInHierarchy) EngineHost.refreshHierarchy(gameObject);
    }

    public bool IsChildOf(Transform p) {
      for (var t = this; t != null; t = t._parent) if (t == p) return true;
      return false;
    }
    public Transform Find(string n) {
      var t = this;
      foreach (var part in n.Split('/')) {
        Transform next = null;
        foreach (var c in t.children) if (c.name == part) { next = c; break; }
        if (next == null) return null;
        t = next;
      }
      return t;
    }
    public Transform FindChild(string n) => Find(n);

    public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);
    public void SetSiblingIndex(int index) {
      if (_parent == null) return;
      var list = _parent.children;
      list.Remove(this);
      list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
    }
    public void SetAsFirstSibling() => SetSiblingIndex(0);
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }

    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
  }

  public enum Space { World, Self }

  public sealed class RectTransform : Transform {
    public enum Edge { Left, Right, Top, Bottom }
    public enum Axis { Horizontal, Vertical }

    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

    Rect parentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
    Vector2 anchorReference {
      get {
        var pr = parentRect;
        var a = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
        return pr.min + Vector2.Scale(pr.size, a);
      }
    }

    public Rect rect {
      get {
        var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, parentRect.size);
        return new Rect(-Vector2.Scale(pivot, size), size);
      }
    }
    public Vector2 anchoredPosition {
      get => (Vector2) localPosition - anchorReference;
      set { var r = anchorReference; localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
    }
    public Vector3 anchoredPosition3D {
      get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
      set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
    }
    public Vector2 offsetMin {
      get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
      set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
    }
    public Vector2 offsetMax {
      get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
      set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
    }

    public void GetLocalCorners(Vector3[] corners) {
      var r = rect;
      corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
      corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
    }
    public void GetWorldCorners(Vector3[] corners) {
      GetLocalCorners(corners);
      for (var i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
    }
    public void SetSizeWithCurrentAnchors(Axis axis, float size) {
      var i = (int) axis; var sd = sizeDelta; var ps = parentRect.size;
      sd[i] = size - ps[i] * (anchorMax[i] - anchorMin[i]);
      sizeDelta = sd;
    }
  }
}
