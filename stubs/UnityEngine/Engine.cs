// Part of the stand-in for the Unity engine (not Unity itself): the driver the host and the tests call
// (Engine) and the life cycle Unity runs: messages by reflection, scene
// loading, Instantiate's deep copy, deferred Destroy, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 1f / 60f;    // Time.deltaTime of each frame
        public static bool quitRequested;            // Application.Quit() sets it
        public static readonly List<Exception> exceptions = new List<Exception>(); // thrown by messages, logged like Unity

        internal static readonly List<GameObject> objects = new List<GameObject>();     // creation order
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();    // order added
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        private static readonly List<Object> destroyedThisFrame = new List<Object>();
        private static readonly List<Behaviour> pending = new List<Behaviour>();
        private static readonly List<(MonoBehaviour target, string method, float time)> invokes =
            new List<(MonoBehaviour, string, float)>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static bool loading;
        private static GameObject hovered;

        // ---- driver API ----

        public static void BeginScene() { loading = true; }

        public static void EndScene()
        {
            loading = false;
            for (int i = 0; i < pending.Count; i++)
                if (pending[i].gameObject.IsLive) Activate(pending[i]);
            pending.Clear();
        }

        public static GameObject CreatePrefab(string name) => new GameObject(name) { isPrefab = true };

        public static void Frame()
        {
            // 1. time
            Time.deltaTime = frameTime;
            Time.time += frameTime;
            Time.frameCount++;
            // 2. input edges
            Input.NextFrame();
            // 3. mouse on colliders
            MouseMessages();
            // 4. UI click (HandleClick logs a listener's exception, as Unity does)
            if (Input.GetMouseButtonDown(0)) UnityEngine.EventSystems.EventSystem.HandleClick(Input.mousePosition);
            // 5. Start (objects created by a Start are started in the same pass)
            for (int i = 0; i < behaviours.Count; i++)
            {
                Behaviour b = behaviours[i];
                if (b.startSent || !b.awakeSent || !b.enabled || b.destroyed || !b.gameObject.IsLive) continue;
                b.startSent = true;
                if (Send(b, "Start") is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            // 6. Update (not for objects created during this pass)
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                Behaviour b = behaviours[i];
                if (b.startSent && b.enabled && !b.destroyed && FindMethod(b.GetType(), "Update") != null && b.gameObject.IsLive)
                    Send(b, "Update");
            }
            // 7. Invoke and coroutines
            RunInvokes();
            StepCoroutines();
            // 8. bodies
            foreach (Rigidbody2D body in bodies.ToArray())
                if (!body.destroyed && body.gameObject.IsLive) body.Step(frameTime);
            // 9. deferred destroy
            RemoveDestroyed();
            // 10. layout groups place their children (Unity's canvas update before drawing)
            UnityEngine.UI.LayoutGroup.LayoutAll();
        }

        public static void Quit()
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.enabled && !b.destroyed && b.gameObject.IsLive) Send(b, "OnApplicationQuit");
        }

        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); cameras.Clear(); colliders.Clear(); bodies.Clear();
            destroyedThisFrame.Clear(); pending.Clear(); invokes.Clear(); coroutines.Clear(); exceptions.Clear();
            loading = false;
            hovered = null;
            quitRequested = false;
            frameTime = 1f / 60f;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Cursor.Reset();
            QualitySettings.Reset();
            PlayerPrefs.Reset();
            Resources.Reset();
        }

        // ---- registration and life cycle ----

        internal static void Register(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
            if (c is Camera cam) cameras.Add(cam);
            if (c is Collider2D col) colliders.Add(col);
            if (c is Rigidbody2D body) bodies.Add(body);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (loading) pending.Add(b);
            else if (b.gameObject.IsLive) Activate(b);
        }

        // Awake once, then OnEnable when enabled (as Unity does, one component after the other).
        private static void Activate(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awakeSent) { b.awakeSent = true; Send(b, "Awake"); }
            if (b.enabled && !b.onEnableSent && !b.destroyed && b.gameObject.IsLive)
            {
                b.onEnableSent = true;
                Send(b, "OnEnable");
            }
        }

        private static void Deactivate(Behaviour b)
        {
            if (!b.onEnableSent) return;
            b.onEnableSent = false;
            Send(b, "OnDisable");
        }

        // After SetActive or SetParent: messages for the objects of the tree that became live or stopped being live.
        internal static void LiveStateChanged(GameObject go, bool wasLive)
        {
            if (loading || wasLive == go.IsLive) return;
            if (wasLive) WalkDeactivate(go); else WalkActivate(go);
        }

        private static void WalkActivate(GameObject go)
        {
            if (!go.IsLive) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b) Activate(b);
            foreach (Transform child in go.transform.children.ToArray()) WalkActivate(child.gameObject);
        }

        private static void WalkDeactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b) Deactivate(b);
            foreach (Transform child in go.transform.children.ToArray()) WalkDeactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading || !b.awakeSent || b.destroyed) return;
            if (b.enabled && b.gameObject.IsLive) Activate(b);
            else if (!b.enabled) Deactivate(b);
        }

        // ---- messages ----

        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        // A parameterless method of that name, any access level, declared by the type or a base below Behaviour.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
                m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
            methodCache[(type, name)] = m;
            return m;
        }

        // Calls the message if the behaviour has it; an exception is logged and the frame goes on, as in Unity.
        internal static object Send(Behaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message);
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogException(e);
        }

        private static void MouseMessages()
        {
            Camera cam = Camera.main;
            GameObject hit = null;
            if (cam != null)
            {
                Vector2 point = cam.ScreenToWorldPoint(Input.mousePosition);
                float bestZ = float.MaxValue;
                foreach (Collider2D col in colliders)
                {
                    if (col.destroyed || !col.OverlapPoint(point)) continue;
                    float z = col.transform.position.z;
                    if (z <= bestZ) { bestZ = z; hit = col.gameObject; }
                }
            }
            if (hit != hovered)
            {
                if (hovered != null) SendToObject(hovered, "OnMouseExit");
                hovered = hit;
                if (hit != null) SendToObject(hit, "OnMouseEnter");
            }
            if (hit != null && Input.GetMouseButtonDown(0)) SendToObject(hit, "OnMouseDown");
        }

        private static void SendToObject(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.enabled && !b.destroyed) Send(b, message);
        }

        // ---- Invoke and coroutines ----

        internal static void AddInvoke(MonoBehaviour target, string method, float delay) =>
            invokes.Add((target, method, Time.time + delay));

        private static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.time <= Time.time + 1e-5f);
            invokes.RemoveAll(i => i.time <= Time.time + 1e-5f);
            foreach (var (target, method, _) in due)
            {
                if (target.destroyed) continue;
                MethodInfo m = FindMethod(target.GetType(), method);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called."); continue; }
                try { m.Invoke(target, null); }
                catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, startFrame = Time.frameCount };
            co.stack.Push(routine);
            Advance(co);
            if (co.stack.Count > 0) coroutines.Add(co);
            return co;
        }

        // Runs until the next yield that waits (null = next frame, WWW = until done); a yielded IEnumerator runs nested.
        private static void Advance(Coroutine co)
        {
            co.waitingFor = null;
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); co.stack.Clear(); return; }
                if (!more) { co.stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = top.Current;
                return;
            }
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.stack.Clear(); continue; }
                if (co.startFrame == Time.frameCount) continue;
                if (co.waitingFor is WWW www && !www.isDone) continue;
                Advance(co);
            }
            coroutines.RemoveAll(co => co.stack.Count == 0);
        }

        // ---- finding ----

        internal static T[] FindAll<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in objects)
            {
                if (!go.IsLive) continue;
                if (go is T t) result.Add(t);
                else foreach (Component c in go.components) if (c is T tc && !c.destroyed) result.Add(tc);
            }
            return result.ToArray();
        }

        // ---- Destroy ----

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (obj is GameObject go) MarkDestroyed(go);
            else
            {
                if (obj is Behaviour b) Deactivate(b);
                obj.destroyed = true;
            }
            destroyedThisFrame.Add(obj);
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b) Deactivate(b);
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
        }

        private static void RemoveDestroyed()
        {
            if (destroyedThisFrame.Count == 0) return;
            foreach (Object obj in destroyedThisFrame)
            {
                if (obj is GameObject go) go.transform.parentInternal?.children.Remove(go.transform);
                else if (obj is Component c) c.gameObject.components.Remove(c);
            }
            destroyedThisFrame.Clear();
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            cameras.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            bodies.RemoveAll(o => o.destroyed);
            if (hovered is not null && hovered.destroyed) hovered = null;
        }

        // ---- Instantiate ----

        private static readonly Assembly standIn = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> copiedFields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> defaultedFields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(pair.Key is Transform && !(pair.Key is RectTransform)))
                    CopyFields(c, (Component)pair.Value, map);
            foreach (var pair in map)
                if (pair.Value is Component c) ApplySerializerDefaults(c);
            root.name = source.name + "(Clone)";
            if (place) { root.transform.position = position; root.transform.rotation = rotation; }
            else { root.transform.position = source.transform.position; root.transform.rotation = source.transform.rotation; }
            if (loading) AddPending(root);
            else WalkActivate(root);
            return map[original];
        }

        private static void AddPending(GameObject go)
        {
            foreach (Component c in go.components) if (c is Behaviour b) pending.Add(b);
            foreach (Transform child in go.transform.children) AddPending(child.gameObject);
        }

        // GameObjects, names, tags, layers, activeSelf, local transforms and components (created, not yet filled).
        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActiveSilently(source.activeSelf);
            if (source.transform is RectTransform) go.ReplaceTransform(new RectTransform());
            go.transform.CopyTransformFrom(source.transform);
            if (parent is not null) { go.transform.parentInternal = parent; parent.children.Add(go.transform); }
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                if (!child.destroyed) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in CopiedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        // Scripts: public fields and [SerializeField] ones (not static, readonly or [NonSerialized]), as Unity
        // serializes them. Stand-in components (this assembly): their whole state. The stand-in's own base
        // classes (Object, Component, Behaviour, MonoBehaviour, Transform) are not copied.
        private static FieldInfo[] CopiedFields(Type type)
        {
            if (copiedFields.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var result = new List<FieldInfo>();
            for (Type t = type; !IsBaseClass(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == standIn || IsSerialized(f)) result.Add(f);
            return copiedFields[type] = result.ToArray();
        }

        private static bool IsBaseClass(Type t) =>
            t == null || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(Transform);

        private static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // References into the copied tree point at the copies; lists and arrays are new; delegates aimed at
        // copied objects are re-aimed; stand-in helper objects (UnityEvent, ...) are copied the same way.
        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case string _: return value;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array a when a.Rank == 1:
                    Type elem = a.GetType().GetElementType();
                    if (elem.IsValueType) return a.Clone();
                    Array newArray = Array.CreateInstance(elem, a.Length);
                    for (int i = 0; i < a.Length; i++) newArray.SetValue(CopyValue(a.GetValue(i), map), i);
                    return newArray;
                case Delegate d:
                    Delegate result = null;
                    foreach (Delegate part in d.GetInvocationList())
                        result = Delegate.Combine(result, part.Target is Object target && map.TryGetValue(target, out Object t2)
                            ? Delegate.CreateDelegate(part.GetType(), t2, part.Method) : part);
                    return result;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsClass && type.Assembly == standIn)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }

        // As Unity's serializer does for scene objects: null serialized lists/arrays become empty, null strings "".
        internal static void ApplySerializerDefaults(Component c)
        {
            Type type = c.GetType();
            if (!defaultedFields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; !IsBaseClass(t); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f) && EmptyValue(f.FieldType) != null) list.Add(f);
                defaultedFields[type] = fields = list.ToArray();
            }
            foreach (FieldInfo f in fields)
                if (f.GetValue(c) == null) f.SetValue(c, EmptyValue(f.FieldType));
        }

        private static object EmptyValue(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            return null;
        }
    }
}
