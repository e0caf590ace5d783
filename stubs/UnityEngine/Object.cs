// Part of the stand-in for the Unity engine (not Unity itself): Object and the serialization attributes,
// written from the calls the game scripts make. A destroyed object compares equal to null, like Unity's.
using System;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        private static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = IsAlive(a), aliveB = IsAlive(b);
            if (!aliveA || !aliveB) return aliveA == aliveB;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => IsAlive(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A copy of a GameObject's tree (or of the tree holding a component, returning the copied component).
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Engine.Clone(original, true, position, rotation);

        // Compares equal to null at once; removed from the scene at the end of the frame.
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        // Objects in the scene (not assets) that are active in the hierarchy.
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll<T>();

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
