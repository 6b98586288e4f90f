// Replacement for DOTween (DG.Tweening): the hidden object that advances every tween once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenRunner : MonoBehaviour
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static TweenRunner _instance;

        internal static void Add(Tween tween)
        {
            if (_instance == null)
            {
                _tweens.Clear();
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenRunner>();
            }
            _tweens.Add(tween);
        }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            var count = 0;
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.active && !tween.nested && tween.target == target)
                {
                    action(tween);
                    count++;
                }
            }
            return count;
        }

        private void Update()
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.active || tween.nested || !tween.playing)
                {
                    continue;
                }
                if (tween.TargetGone)
                {
                    tween.active = false;
                    continue;
                }
                try
                {
                    tween.Goto(tween.elapsed + (tween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime));
                }
                catch (Exception e)
                {
                    tween.active = false;
                    Debug.LogError(e);
                }
            }
            _tweens.RemoveAll(t => !t.active || t.nested);
        }
    }
}
