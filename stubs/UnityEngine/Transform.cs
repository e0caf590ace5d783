// Part of the stand-in for the Unity engine (not Unity itself): Transform and RectTransform, written from
// the calls the game scripts make. Local values are stored; world values follow the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentInternal;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition = Vector3.zero;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => parentInternal is not null ? parentInternal.TransformPoint(_localPosition) : _localPosition;
            set => _localPosition = parentInternal is not null ? parentInternal.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parentInternal is not null ? parentInternal.rotation * _localRotation : _localRotation;
            set => _localRotation = parentInternal is not null ? Inverse(parentInternal.rotation) * value : value;
        }

        public Vector3 lossyScale =>
            parentInternal is not null ? Vector3.Scale(parentInternal.lossyScale, _localScale) : _localScale;

        public Transform parent { get => parentInternal; set => SetParent(value, true); }

        public int childCount => children.Count;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = _localRotation * Vector3.Scale(_localScale, p) + _localPosition;
            return parentInternal is not null ? parentInternal.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentInternal is not null ? parentInternal.InverseTransformPoint(p) : p;
            v = Inverse(_localRotation) * (v - _localPosition);
            return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
        }

        // Space.Self, as Unity's defaults: along the object's own axes (rotation only, not scale).
        public void Translate(Vector3 translation) { position += rotation * translation; }
        public void Rotate(Vector3 eulers) { _localRotation = _localRotation * Quaternion.Euler(eulers); }

        public void SetParent(Transform parent) => SetParent(parent, true);

        // Like Unity: with worldPositionStays the world position, rotation and scale are kept.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, parentInternal)) return;
            for (Transform t = parent; t is not null; t = t.parentInternal) if (ReferenceEquals(t, this)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool wasLive = gameObject.IsLive;
            parentInternal?.children.Remove(this);
            parentInternal = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent is not null ? parent.lossyScale : Vector3.one;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Engine.LiveStateChanged(gameObject, wasLive);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentInternal == null) return;
            var siblings = parentInternal.children;
            siblings.Remove(this);
            siblings.Insert(System.Math.Clamp(index, 0, siblings.Count), this);
        }

        // A direct child by name, active or not; "a/b" walks down a path.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform child in t.children)
                    if (child.gameObject.name == part) { found = child; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        // The direct children (a snapshot, so the loop body may re-parent or destroy them).
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal void CopyTransformFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }

        private static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        private static float Div(float a, float b) => b == 0f ? 0f : a / b;
    }

    // UI geometry: position is the centre in screen pixels, the rect is sized by sizeDelta around the pivot.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
