// Stand-in for the Appodeal Unity plugin: hidden object that reports shown ads on the next frame.
using System;
using System.Collections;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    internal sealed class AppodealFrames : MonoBehaviour
    {
        private static AppodealFrames _instance;

        internal static void NextFrame(Action action)
        {
            if (_instance == null)
            {
                var go = new GameObject("[Appodeal]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AppodealFrames>();
            }
            _instance.StartCoroutine(Later(action));
        }

        private static IEnumerator Later(Action action)
        {
            yield return null;
            action();
        }
    }
}
