// Stand-in for Unity's Java bridge (AndroidJavaClass/AndroidJavaObject): there is no Java VM here, so a class answers
// only when the host registered a stand-in for its name; any other class is not found, as off a device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string _className;

        public AndroidJavaObject(string className) { _className = className; }

        public virtual void Call(string methodName, params object[] args)
        {
            throw new InvalidOperationException("No Java method " + _className + "." + methodName);
        }

        public virtual T CallStatic<T>(string methodName, params object[] args)
        {
            throw new InvalidOperationException("No Java method " + _className + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Func<string, object[], object>> _classes = new Dictionary<string, Func<string, object[], object>>();

        public static void Register(string className, Func<string, object[], object> callStatic) { _classes[className] = callStatic; }

        public AndroidJavaClass(string className) : base(className)
        {
            if (!_classes.ContainsKey(className))
                throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
        }

        public override T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)_classes[_className](methodName, args);
        }

        internal static void Reset() { _classes.Clear(); }
    }
}
