// Stand-in for the Unity engine (UnityEngine.ScriptableObject): data assets; new instances get placeholder fields and Awake/OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool _filled;

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so._name = "";
            SerializedFields.Prepare(so);
            return so;
        }
    }
}
