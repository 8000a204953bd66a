// Stands in for the Unity engine: Object, the base of all that the engine owns, with its
// null semantics (a destroyed object equals null and is false), Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        string ownName;

        // A component's name is its game object's.
        public string name
        {
            get => this is Component c ? c.gameObject.name : ownName;
            set { if (this is Component c) c.gameObject.name = value; else ownName = value; }
        }

        static bool Alive(Object o) => !(o is null) && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        public static bool operator ==(Object a, Object b) =>
            a is null || b is null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => id;

        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

        /// <summary>
        /// The rotation is ignored here, while Unity applies it to the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, position);

        // Takes effect at the end of the frame, children included.
        public static void Destroy(Object obj)
        {
            // Any other object, such as a component, is left in place here, while Unity's Destroy
            // removes it too.
            if (obj is GameObject go) Host.doomed.Add(go);
        }

        // Keeps the object's root across scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            var root = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (root.parent != null) root = root.parent;
            Host.kept.Add(root.gameObject);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Host.ActiveObjects())
                foreach (var c in go.components)
                    if (c is T t) found.Add(t);
            return found.ToArray();
        }

        static Object Clone(Object original, Vector3? position)
        {
            if (original is ScriptableObject)
            {
                var asset = (Object)Activator.CreateInstance(original.GetType());
                CopyFields(original, asset);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var source = original as GameObject ?? ((Component)original).gameObject;
            var copy = source.Clone(null);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            return original is GameObject ? copy : copy.components[source.components.IndexOf((Component)original)];
        }

        // Copies the fields that a script or asset declares; a List field gets a list of its own.
        internal static void CopyFields(Object from, Object to)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = f.GetValue(from);
                    if (value is IList && f.FieldType.IsGenericType) value = Activator.CreateInstance(f.FieldType, value);
                    f.SetValue(to, value);
                }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class Texture2D : Object { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
