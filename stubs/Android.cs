// Stand-in for the Android device that UnityEngine's AndroidJavaObject, AndroidJavaClass and AndroidJavaProxy
// talk to: nothing runs; every call is kept as a line ("class.method(args)") that the host can read, and logged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();
        // Packages the stand-in device has installed: only these have a launch intent.
        public static readonly HashSet<string> Installed = new HashSet<string>();
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) => this.className = className;

        public void Call(string methodName, params object[] args) => Answer<object>(methodName, args);

        public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);

        // A call typed AndroidJavaObject answers a new object named after the member; a string field answers its own name.
        protected T Answer<T>(string member, object[] args)
        {
            string line = className + "." + member + (args == null ? "" : "(" + string.Join(", ", args.Select(Show)) + ")");
            Calls.Add(line);
            Debug.Log(line);
            if (typeof(T) == typeof(string)) return (T)(object)member;
            if (typeof(T) != typeof(AndroidJavaObject) || member == "getLaunchIntentForPackage" && !Installed.Contains(args[0] as string)) return default;
            return (T)(object)new AndroidJavaObject(member);
        }

        static string Show(object arg) =>
            arg == null ? "null" : arg is string text ? text : arg is IEnumerable items ? "[" + string.Join(", ", items.Cast<object>()) + "]" : arg.ToString();

        public override string ToString() => className;

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);
        public void CallStatic(string methodName, params object[] args) => Answer<object>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) => this.javaInterface = javaInterface;
        public override string ToString() => javaInterface;
    }
}
