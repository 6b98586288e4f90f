/*
 * Stores a serialized cell-shader flag that SetGraphics overwrites.
 */
using UnityEngine;

namespace Setting.ScriptableObject
{
    public class GraphicsSetting : UnityEngine.ScriptableObject
    {
        [SerializeField] private bool _cellShader;

        public void SetGraphics(bool cellShader)
        {
            _cellShader = cellShader;
        }
    }
}
