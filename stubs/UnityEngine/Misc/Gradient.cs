// Stand-in for the Unity engine (UnityEngine.Gradient): colour and alpha keys blended linearly; white without keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];
        public GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (colorKeys != null && colorKeys.Length > 0)
            {
                int i = 0;
                while (i < colorKeys.Length && colorKeys[i].time < time)
                {
                    i++;
                }
                if (i == 0 || i == colorKeys.Length)
                {
                    c = colorKeys[Math.Min(i, colorKeys.Length - 1)].color;
                }
                else
                {
                    GradientColorKey a = colorKeys[i - 1];
                    GradientColorKey b = colorKeys[i];
                    c = Color.Lerp(a.color, b.color, (time - a.time) / Math.Max(b.time - a.time, 1e-6f));
                }
            }
            if (alphaKeys != null && alphaKeys.Length > 0)
            {
                int i = 0;
                while (i < alphaKeys.Length && alphaKeys[i].time < time)
                {
                    i++;
                }
                if (i == 0 || i == alphaKeys.Length)
                {
                    c.a = alphaKeys[Math.Min(i, alphaKeys.Length - 1)].alpha;
                }
                else
                {
                    GradientAlphaKey a = alphaKeys[i - 1];
                    GradientAlphaKey b = alphaKeys[i];
                    c.a = a.alpha + (b.alpha - a.alpha) * Math.Clamp((time - a.time) / Math.Max(b.time - a.time, 1e-6f), 0f, 1f);
                }
            }
            return c;
        }
    }
}
