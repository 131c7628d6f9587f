// Stand-in for the Unity engine's Transform and RectTransform: the hierarchy and plain position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Transform : Component, IEnumerable {
    [NonSerialized] Transform _parent;
    [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent { get => _parent; set => SetParent(value); }
    public Transform root => _parent == null ? this : _parent.root;
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays) {
      if (p == _parent) return;
      Vector3 pos = position, scale = lossyScale;
      var rot = rotation;
      var oldScene = root.gameObject.sceneData;
      setParentRaw(p);
      if (p == null) gameObject.moveToScene(oldScene);
      else {
        gameObject.sceneData?.roots.Remove(gameObject);
        gameObject.sceneData = null;
      }
      if (worldPositionStays) {
        position = pos;
        rotation = rot;
        var ps = p == null ? Vector3.one : p.lossyScale;
        localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
      }
      EngineHost.refresh(gameObject);
    }

    internal void setParentRaw(Transform p) {
      _parent?.children.Remove(this);
      _parent = p;
      p?.children.Add(this);
    }

    public int GetSiblingIndex() => _parent == null ? 0 : _parent.children.IndexOf(this);
    public void SetSiblingIndex(int index) {
      if (_parent == null) return;
      _parent.children.Remove(this);
      _parent.children.Insert(Math.Min(Math.Max(index, 0), _parent.children.Count), this);
    }

    /// A name or a path of names ("a/b") below this transform.
    public Transform Find(string path) {
      var t = this;
      foreach (var part in path.Split('/')) {
        t = t.children.FirstOrDefault(c => c.name == part);
        if (t == null) return null;
      }
      return t;
    }

    public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
    public Quaternion rotation {
      get => _parent == null ? localRotation : _parent.rotation * localRotation;
      set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
    }
    public Vector3 position {
      get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
      set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 right => rotation * Vector3.right;

    /// <summary>
    /// Scale is applied per axis through lossyScale before rotating. Under a rotated child of a
    /// non-uniformly scaled parent, the result therefore differs from Unity's, whose matrices carry
    /// the resulting skew.
    /// </summary>
    public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
    public Vector3 InverseTransformPoint(Vector3 p) {
      var s = lossyScale;
      var v = Quaternion.Inverse(rotation) * (p - position);
      return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
    }
    public Vector3 TransformDirection(Vector3 d) => rotation * d;

    public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
    public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
  }

  /// Every GameObject here carries a RectTransform, so UI and world objects share one transform type.
  public class RectTransform : Transform {
    public Vector2 anchorMin, anchorMax, anchoredPosition, sizeDelta;
    /// Its size is sizeDelta: there is no layout here.
    public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
  }
}
