/*
 * Calls static methods by name on a Java class, which is looked up once from its name when the
 * bridge is constructed.
 */
using Extentons.NativeBridge;
using UnityEngine;

namespace Extentons.Bridge
{
    public class AndroidStaticBridge : INativeBridge
    {
        private readonly AndroidJavaClass _class;

        public AndroidStaticBridge(string className)
        {
            _class = new AndroidJavaClass(className);
        }

        public void Invoke(string method, params object[] args)
        {
            _class.CallStatic(method, args);
        }
    }
}
