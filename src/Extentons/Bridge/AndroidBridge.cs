/*
 * Calls instance methods by name on a wrapped Java object through Unity's Android interop.
 */
using Extentons.NativeBridge;
using UnityEngine;

namespace Extentons.Bridge
{
    public class AndroidBridge : INativeBridge
    {
        private readonly AndroidJavaObject _object;

        public AndroidBridge(AndroidJavaObject javaObject)
        {
            _object = javaObject;
        }

        public void Invoke(string method, params object[] args)
        {
            _object.Call(method, args);
        }
    }
}
