// Stand-in for the Unity engine: sends a Unity message (OnTriggerEnter, OnMouseDown, ...) to the enabled MonoBehaviours of an object, as the engine does.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static void Send(GameObject target, string message, object argument = null)
        {
            foreach (MonoBehaviour behaviour in target.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour.gameObject == target && behaviour.enabled)
                {
                    Invoke(behaviour, message, argument);
                }
            }
        }

        internal static void Invoke(MonoBehaviour behaviour, string message, object argument)
        {
            for (Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != message)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (argument == null || ps[0].ParameterType.IsInstanceOfType(argument))))
                    {
                        try
                        {
                            m.Invoke(behaviour, ps.Length == 0 ? null : new[] { argument });
                        }
                        catch (TargetInvocationException e)
                        {
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                        return;
                    }
                }
            }
        }
    }
}
