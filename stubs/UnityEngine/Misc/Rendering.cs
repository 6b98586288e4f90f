// Stand-in for the Unity engine (renderers, meshes, materials, sprites, particles, canvases): state only, nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = { new Material() };

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material material
        {
            // Returns the stored first material itself; Unity instead gives the renderer its own
            // copy.
            get => _materials.Length > 0 ? _materials[0] : null;
            set => _materials = new[] { value };
        }

        public Material[] materials
        {
            get => (Material[])_materials.Clone();
            set => _materials = value ?? new Material[0];
        }

        public Bounds bounds => Bounds.OfBox(transform, Vector3.zero, new Vector3(1f, 1f, 1f));
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position)
        {
            _positions[index] = position;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }

    public class Sprite : Object
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren = true)
        {
            isPlaying = true;
        }
    }

    public class ParticleEmitter : Component
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }
}
