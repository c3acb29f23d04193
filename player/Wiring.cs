// The scene's wiring: fills each still-null public field of an engine or NGUI type (GameObject, Transform, UILabel,
// UITexture, ...) with a new child object holding that type. The builders set the game's own types, arrays,
// prefabs and data values themselves.
using System;
using System.Reflection;
using UnityEngine;

public static class Wiring
{
    // Makes a GameObject under parent (or at the root) with the component added.
    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    public static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    // A child that starts hidden, as a closed dialog.
    public static GameObject Hidden(string name, Transform parent)
    {
        GameObject go = Child(name, parent);
        go.SetActive(false);
        return go;
    }

    public static T Fill<T>(T c) where T : Component
    {
        for (Type t = c.GetType(); t != null && t.Assembly == typeof(DataControl).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                object v = f.GetValue(c);
                if (v != null && !(v is UnityEngine.Object && (UnityEngine.Object)v == null))
                    continue;
                Type ft = f.FieldType;
                if (ft == typeof(GameObject))
                    f.SetValue(c, Child(f.Name, c.transform));
                else if (ft == typeof(Transform))
                    f.SetValue(c, Child(f.Name, c.transform).transform);
                else if (typeof(Component).IsAssignableFrom(ft) && ft.Assembly != typeof(DataControl).Assembly && !ft.IsAbstract)
                    f.SetValue(c, Child(f.Name, c.transform).AddComponent(ft));
            }
        }
        return c;
    }
}
