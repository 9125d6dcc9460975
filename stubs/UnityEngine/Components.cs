// Stand-in for Unity's assets and state-only components (headless, nothing drawn): Sprite, Texture, Material,
// Renderer/SpriteRenderer/MeshRenderer, Animator, ParticleSystem, CanvasGroup, AsyncOperation.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Sprite : Object { internal Sprite() { } }

    public class Texture : Object { protected internal Texture() { } }

    public class Material : Object
    {
        internal Material() { }
        public Color color { get; set; } = Color.white;
    }

    public class RuntimeAnimatorController : Object { }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        public Material material { get => m_material ?? (m_material = new Material { name = name }); set => m_material = value; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        /// <summary>
        /// Play does nothing in this stub and the animator never changes state, unlike Unity, which
        /// switches to the named state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool b) && b;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    // No duration is known without the asset, so a played system stays playing until stopped.
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public class AsyncOperation : YieldInstruction { }
}
