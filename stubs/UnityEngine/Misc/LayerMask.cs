// Stand-in for the Unity engine (UnityEngine.LayerMask): Unity's built-in layers, the project's from Data/ProjectSettings.TagManager.json, others numbered on first use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] Names = new string[32];

        static LayerMask()
        {
            Names[0] = "Default";
            Names[1] = "TransparentFX";
            Names[2] = "Ignore Raycast";
            Names[4] = "Water";
            Names[5] = "UI";
            string path = System.IO.Path.Combine(AppContext.BaseDirectory, "Data", "ProjectSettings.TagManager.json");
            if (System.IO.File.Exists(path))
            {
                var layers = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, string>>(System.IO.File.ReadAllText(path));
                foreach (var layer in layers)
                {
                    Names[layer.Key] = layer.Value;
                }
            }
        }

        [SerializeField]
        private int m_Mask;

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int index = Array.IndexOf(Names, layerName);
            if (index >= 0)
            {
                return index;
            }
            // An unknown name claims the first free layer from 8 up here, where Unity returns -1.
            for (int i = 8; i < 32; i++)
            {
                if (Names[i] == null)
                {
                    Names[i] = layerName;
                    return i;
                }
            }
            return -1;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? Names[layer] ?? "" : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
