// Stand-in for UnityEngine.Object, the root of the engine's object model: names, Instantiate (a deep clone of a
// GameObject tree, as Unity copies serialized fields) and Destroy, with a destroyed object comparing equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = string.Empty;
        internal bool _destroyed;
        internal bool _destroyPending;

        public virtual string name
        {
            // A destroyed object still returns its name here, whereas Unity throws when the name
            // of a destroyed object is read.
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;
            Engine.DestroyNow(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            // Only GameObjects and Components can be cloned here. Any other Object, such as a
            // texture, leaves comp null and throws on comp.gameObject, whereas Unity clones any
            // Object.
            GameObject src = go != null ? go : comp.gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.CloneTree(src, null, map);
            clone.name = src.name + "(Clone)";
            Cloner.CopyFields(map);
            foreach (Object o in map.Values)
            {
                if (o is MonoBehaviour)
                    Engine.Adopt((MonoBehaviour)o);
            }
            Engine.RefreshActive(clone);
            return go != null ? clone : map[comp];
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }
    }

    static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, src.transform is RectTransform);
            dst._activeSelf = src._activeSelf;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            Transform t = dst.transform;
            t._parent = parent;
            if (parent != null)
                parent._children.Add(t);
            t._localPosition = src.transform._localPosition;
            t._localScale = src.transform._localScale;
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed)
                    continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = dst;
                if (c is Behaviour)
                    ((Behaviour)copy)._enabled = ((Behaviour)c)._enabled;
                dst._components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform._children)
            {
                if (!child._destroyed && !child.gameObject._destroyed)
                    CloneTree(child.gameObject, t, map);
            }
            return dst;
        }

        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyObjectFields(pair.Key, pair.Value, map);
            }
        }

        // Unity copies serialized fields: public ones (and private ones of the stand-in libraries, which
        // serialize their private state) of serializable types. Others keep the constructor's values.
        static void CopyObjectFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type type = src.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour)
                && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                bool library = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized)
                        continue;
                    if (!f.IsPublic && !library && !f.IsDefined(typeof(SerializeField), true))
                        continue;
                    object value;
                    if (CopyValue(f.GetValue(src), map, out value))
                        f.SetValue(dst, value);
                }
            }
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            // A null field stays null in the copy. Unity's serializer instead gives the clone an
            // empty array or list, or a new instance of a serializable class, where the original
            // held null.
            if (v == null)
                return true;
            Type t = v.GetType();
            // Every struct is copied as it is, serializable or not. Unity copies only built-in
            // value types and [Serializable] structs, and leaves other structs at the
            // constructor's value.
            if (t.IsValueType || v is string)
                return true;
            Object uo = v as Object;
            if (uo != null)
            {
                Object mapped;
                if (map.TryGetValue(uo, out mapped))
                    result = mapped;
                return true;
            }
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e;
                    if (CopyValue(a.GetValue(i), map, out e))
                        copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    object e;
                    CopyValue(item, map, out e);
                    copy.Add(e);
                }
                result = copy;
                return true;
            }
            // The value's runtime type is cloned, so a subclass instance stays a subclass. Unity's
            // serializer copies by the field's declared type and drops the subclass part.
            if (t.IsSerializable && !(v is Delegate) && !(v is IDictionary) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                CopyObjectFields(v, copy, map);
                result = copy;
                return true;
            }
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
