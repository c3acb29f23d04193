// The player's commands: click, frames, key, touch, swipe, set, show, prefs, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Commands
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Run(string line)
    {
        List<string> words = Split(line);
        switch (words[0])
        {
            case "click":
                Click(words[1], words[2], words.GetRange(3, words.Count - 3));
                break;
            case "frames":
                Engine.RunFrames(int.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                Input.SetKey(key, true);
                Engine.RunFrames(words.Count > 2 ? int.Parse(words[2], CultureInfo.InvariantCulture) : 1);
                Input.SetKey(key, false);
                break;
            case "touch":
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), 0f);
                Input.SetMouseButton(0, true);
                Engine.RunFrames(words.Count > 3 ? int.Parse(words[3], CultureInfo.InvariantCulture) : 1);
                Input.SetMouseButton(0, false);
                break;
            case "swipe":
                FingerGestures.SwipeDirection dir = (FingerGestures.SwipeDirection)Enum.Parse(typeof(FingerGestures.SwipeDirection), words[1]);
                Engine.Post(delegate { FingerGestures.RaiseSwipe(Input.mousePosition, dir, 1f); });
                Engine.RunFrames(1);
                break;
            case "set":
                Set(Find(words[1]), words[2], words[3]);
                break;
            case "show":
                Console.Write(Show(Find(words[1])));
                break;
            case "prefs":
                foreach (KeyValuePair<string, object> kv in PlayerPrefs.All())
                    Console.WriteLine("  " + kv.Key + " = " + kv.Value);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false;
        foreach (char c in line)
        {
            if (c == '"')
                quoted = !quoted;
            else if (c == ' ' && !quoted)
            {
                if (sb.Length > 0)
                    words.Add(sb.ToString());
                sb.Clear();
            }
            else
                sb.Append(c);
        }
        if (sb.Length > 0)
            words.Add(sb.ToString());
        return words;
    }

    // "Type" or "Type#n": the n-th live component of that type (0 first).
    public static Component Find(string spec)
    {
        string[] parts = spec.Split('#');
        Type type = FindType(parts[0]);
        int n = parts.Length > 1 ? int.Parse(parts[1], CultureInfo.InvariantCulture) : 0;
        List<Component> found = Engine.FindComponents(type);
        if (n >= found.Count)
            throw new ArgumentException("no " + spec + " in the scene (" + found.Count + " found)");
        return found[n];
    }

    static Type FindType(string name)
    {
        foreach (Assembly a in new[] { typeof(DataControl).Assembly, typeof(GameObject).Assembly, typeof(UILabel).Assembly })
        {
            foreach (Type t in a.GetTypes())
            {
                if (t.Name == name && typeof(Component).IsAssignableFrom(t))
                    return t;
            }
        }
        throw new ArgumentException("no component type " + name);
    }

    // The payment plug-in's answer and the credit it leads to: only the plug-in calls them, no button does. Nor
    // does a button call the engine's members of every component (SendMessage, Invoke, ...), which reach them by name.
    static readonly string[] PaymentAnswers = { "PluginManager.PayResult", "Utils.OnBuySuccess" };

    // Calls the handler as an NGUI button does: in the next frame, before Update. An argument is an int, float,
    // bool or string, "Type#n" for a component, or the name of a showing object.
    public static void Click(string spec, string method, List<string> args)
    {
        Component target = Find(spec);
        MethodInfo m = null;
        for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
        {
            foreach (MethodInfo candidate in t.GetMethods(All | BindingFlags.DeclaredOnly))
            {
                if (candidate.Name == method && candidate.GetParameters().Length == args.Count)
                    m = candidate;
            }
        }
        if (m == null)
            throw new ArgumentException(target.GetType().Name + " has no " + method + " taking " + args.Count + " arguments");
        if (m.DeclaringType.IsAssignableFrom(typeof(MonoBehaviour)))
            throw new ArgumentException(method + " is the engine's, not a button's");
        if (Array.IndexOf(PaymentAnswers, m.DeclaringType.Name + "." + method) >= 0)
            throw new ArgumentException(m.DeclaringType.Name + "." + method + " is the payment plug-in's answer, not a button");
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            values[i] = Parse(args[i], ps[i].ParameterType);
        Engine.Post(delegate
        {
            object r = m.Invoke(target, values);
            if (r is IEnumerator)
                ((MonoBehaviour)target).StartCoroutine((IEnumerator)r);
            else if (r != null)
                Console.WriteLine("  = " + r);
        });
        Engine.RunFrames(1);
    }

    // Sets a component's value as the inspector does: a public field holding a bool, int, float or string.
    static void Set(Component target, string field, string value)
    {
        FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public);
        if (f == null || !(f.FieldType.IsPrimitive || f.FieldType == typeof(string)))
            throw new ArgumentException(target.GetType().Name + " has no inspector value " + field);
        f.SetValue(target, Parse(value, f.FieldType));
    }

    static object Parse(string s, Type type)
    {
        if (typeof(Component).IsAssignableFrom(type))
            return Find(s);
        if (type == typeof(GameObject))
            return GameObject.Find(s);
        if (type == typeof(string))
            return s;
        if (type.IsEnum)
            return Enum.Parse(type, s);
        return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    // The screen as text: the component's labels and inputs, where its transforms are, and which of its objects
    // are showing.
    public static string Show(Component c)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(c.GetType().Name).Append(" on ").Append(c.gameObject.name)
          .Append(c.gameObject.activeInHierarchy ? "" : " (hidden)").Append('\n');
        for (Type t = c.GetType(); t != null && t.Assembly == typeof(DataControl).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
            {
                object v = f.GetValue(c);
                if (v is Array)
                {
                    int i = 0;
                    foreach (object e in (Array)v)
                        Describe(sb, f.Name + "[" + i++ + "]", e);
                }
                else
                    Describe(sb, f.Name, v);
            }
        }
        return sb.ToString();
    }

    static void Describe(StringBuilder sb, string name, object v)
    {
        if (v is UILabel && (UILabel)v != null)
            sb.Append("  ").Append(name).Append(": \"").Append(((UILabel)v).text).Append('"')
              .Append(((UILabel)v).gameObject.activeInHierarchy ? "" : " (hidden)").Append('\n');
        else if (v is UIInput && (UIInput)v != null)
            sb.Append("  ").Append(name).Append(": [").Append(((UIInput)v).value).Append("]\n");
        else if (v is Transform && (Transform)v != null && !((Transform)v).gameObject.isPrefab)
            sb.Append("  ").Append(name).Append(" at ").Append(((Transform)v).localPosition).Append('\n');
        else if (v is GameObject && (GameObject)v != null && !((GameObject)v).isPrefab)
            sb.Append("  ").Append(name).Append(": ").Append(((GameObject)v).activeInHierarchy ? "shown" : "hidden").Append('\n');
    }
}
