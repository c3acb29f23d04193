// Stand-in for UnityEngine.GameObject, Component and Behaviour: a GameObject holds components and a Transform
// tree; activation runs Awake/OnEnable/OnDisable as the engine does; messages are sent by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _asset;
        Transform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            Engine.Register(this);
        }

        // Host hook: a prefab is an asset, not part of the scene: its components never run and it survives scene
        // loads. Instantiate makes a live copy.
        public static GameObject CreatePrefab(string name)
        {
            GameObject go = new GameObject(name);
            go._asset = true;
            return go;
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !IsAsset && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
        }

        // Host hook: whether this object belongs to a prefab (an asset) rather than to the scene.
        public bool isPrefab { get { return IsAsset; } }

        internal bool IsAsset
        {
            get { return _asset || (_transform._parent != null && _transform._parent.gameObject.IsAsset); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            _activeSelf = value;
            Engine.RefreshActive(this);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                // Only an exact name match is found here, while Unity's GameObject.Find treats a
                // name containing '/' as a path through the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(_transform is RectTransform))
                    _transform = _transform.ToRect();
                return _transform;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                    AddComponent(req.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void ReplaceTransform(Transform old, Transform now)
        {
            int i = _components.IndexOf(old);
            _components[i] = now;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            T own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in _transform._children)
            {
                if (child._destroyed)
                    continue;
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in _components)
            {
                if (!c._destroyed && c is T)
                    list.Add((T)(object)c);
            }
            foreach (Transform child in _transform._children)
            {
                if (!child._destroyed)
                    child.gameObject.Collect(list, includeInactive);
            }
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (t.gameObject.activeInHierarchy)
                    received |= t.gameObject.Deliver(methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in _components.ToArray())
            {
                if (c is MonoBehaviour && !c._destroyed)
                    received |= Messages.Call(c, methodName, value);
            }
            return received;
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }

        public override string name
        {
            get { return _gameObject != null ? _gameObject.name : base.name; }
            set { if (_gameObject != null) _gameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessageUpwards(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (_gameObject != null)
                    Engine.RefreshActive(_gameObject);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; } }
    }

    static class Messages
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(All | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                        return m;
                }
            }
            return null;
        }

        // Calls the named method as Unity does: on any visibility, with the value converted to the parameter.
        internal static bool Call(object target, string name, object value)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null)
                return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new object[] { Convert(value, ps[0].ParameterType) };
            try
            {
                object r = m.Invoke(target, args);
                if (r is System.Collections.IEnumerator && target is MonoBehaviour)
                    ((MonoBehaviour)target).StartCoroutine((System.Collections.IEnumerator)r);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException);
            }
            return true;
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value))
                return value;
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            return value;
        }
    }
}
