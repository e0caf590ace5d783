// Part of the stand-in for the Unity engine (not Unity itself): GameObject, written from the calls the
// game scripts make. The life cycle messages it triggers are sent by Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;              // root of an asset made by Engine.CreatePrefab
        private bool _activeSelf = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent)
                    if (!t.gameObject._activeSelf) return false;
                return true;
            }
        }

        // Active in the hierarchy, in the scene (not part of an asset) and not destroyed: gets messages.
        internal bool IsLive
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; ; t = t.parent)
                {
                    if (!t.gameObject._activeSelf) return false;
                    if (t.parent is null) return !t.gameObject.isPrefab;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasLive = IsLive;
            _activeSelf = value;
            Engine.LiveStateChanged(this, wasLive);
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (!(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.ApplySerializerDefaults(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform t) transform = t;
            Engine.Register(c);
        }

        // Unity swaps a Transform for a RectTransform in place, keeping parent, children and local values.
        internal void ReplaceTransform(RectTransform rt)
        {
            Transform old = transform;
            rt.gameObject = this;
            rt.CopyTransformFrom(old);
            rt.parentInternal = old.parentInternal;
            if (old.parentInternal != null)
            {
                var siblings = old.parentInternal.children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            foreach (Transform child in old.children) child.parentInternal = rt;
            rt.children.AddRange(old.children);
            components[components.IndexOf(old)] = rt;
            transform = rt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && (!c.destroyed || destroyed)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            Collect(result, false, true);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(result, includeInactive, false);
            return result.Count > 0 ? result[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(result, includeInactive, false);
            return result.ToArray();
        }

        // Depth first: this object's components, then each child's tree; inactive objects only when asked.
        private void Collect<T>(List<T> result, bool includeInactive, bool selfOnly)
        {
            if (!selfOnly && !includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T t && (!c.destroyed || destroyed)) result.Add(t);
            if (selfOnly) return;
            foreach (Transform child in transform.children)
                child.gameObject.Collect(result, includeInactive, false);
        }

        // Scene objects active in the hierarchy only.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.IsLive) return go;
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (go.tag == tag && go.IsLive) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var result = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (go.tag == tag && go.IsLive) result.Add(go);
            return result.ToArray();
        }
    }
}
