// Part of the stand-in for the Unity engine (not Unity itself): renderers, materials, animators and
// gizmos, written from the calls the game scripts make. Nothing is drawn; the state is only kept.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        // Unity hands each renderer its own material instance on first access.
        public Material material
        {
            get { if (_material == null) _material = new Material(); return _material; }
            set { _material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class Material : Object
    {
    }

    // Referenced by type only; no particles are simulated.
    public class ParticleSystem : Component
    {
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state) { this.state = state; }

        // Unity accepts the state name alone or prefixed by its layer name.
        public bool IsName(string name) =>
            state != null && (name == state || name == "Base Layer." + state);
    }

    // Keeps the name of the current state; transitions are instant.
    public class Animator : Behaviour
    {
        private string currentState;

        public bool isInitialized => true;

        public void CrossFade(string stateName, float normalizedTransitionDuration) { currentState = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentState);
    }

    // Editor-only drawing; does nothing here.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
