// Stand-in for the Unity engine (UnityEngine.AndroidJavaObject, AndroidJavaClass): no Java here; calls are recorded and return default.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();

        private readonly string _className;

        public AndroidJavaObject(string className)
        {
            _className = className;
        }

        /// <summary>
        /// Arguments are ignored and only class.method is logged; Unity passes them to the Java
        /// method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Calls.Add(_className + "." + methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Calls.Add(_className + "." + methodName);
            return default;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Calls.Add(_className + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
