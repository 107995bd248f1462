// Stand-in for Unity's built-in components (not Unity's code): written from what the game and its
// host call. Art and sound are blank placeholders with a name and a size or a length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { public Rect rect { get; set; } = new Rect(0, 0, 16, 16); }
    public class AudioClip : Object { public float length { get; set; } = 1; }
    public class AnimationClip : Object { public float length { get; set; } = 0.25f; }

    public class Renderer : Component { public bool enabled { get; set; } = true; public int sortingOrder; }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }
    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 p) => positions[index] = p;
        public void SetPositions(Vector3[] p) { positions = (Vector3[])p.Clone(); }
        public Vector3 GetPosition(int index) => positions[index];
    }
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying here stays true once Play is called, unlike Unity, where a non-looping system
        /// stops playing when it finishes.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Canvas : Behaviour { public float scaleFactor = 1; public int sortingOrder; }
    public class CanvasGroup : Component { public float alpha = 1; public bool blocksRaycasts = true; }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;
        public static Camera main => Engine.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        float PixelsPerUnit => Screen.height / (2 * orthographicSize);
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var c = transform.position;
            return new Vector3((w.x - c.x) * PixelsPerUnit + Screen.width / 2f, (w.y - c.y) * PixelsPerUnit + Screen.height / 2f, w.z - c.z);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1;
        bool playing;
        float startedAt;
        public void Play() { playing = true; startedAt = Time.time; }
        public bool isPlaying => playing && clip != null && (loop || Time.time - startedAt < clip.length);
    }

    /// <summary>Each layer's states are its clips, named as the clips; the first one is the default.</summary>
    public class RuntimeAnimatorController : Object
    {
        public List<AnimationClip>[] layers = new List<AnimationClip>[0];
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime, length;
        public bool IsName(string stateName) => name == stateName;
    }
    public struct AnimatorClipInfo { public AnimationClip clip; }

    public class Animator : Behaviour
    {
        class State { public string name; public AnimationClip clip; public float start, length; }
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, State> states = new Dictionary<int, State>();
        RuntimeAnimatorController controller;

        public RuntimeAnimatorController runtimeAnimatorController { get => controller; set { controller = value; states.Clear(); } }

        public static int StringToHash(string name)
        {
            int h = unchecked((int)2166136261);
            foreach (var ch in name) h = unchecked((h ^ ch) * 16777619);
            names[h] = name;
            return h;
        }

        State Current(int layer)
        {
            if (layer < 0) layer = 0;
            if (!states.TryGetValue(layer, out var s))
            {
                var first = controller != null && layer < controller.layers.Length ? controller.layers[layer].FirstOrDefault() : null;
                s = states[layer] = first == null ? new State { name = "", length = 0.25f } : new State { name = first.name, clip = first, length = first.length };
            }
            return s;
        }

        /// <summary>
        /// A name that no clip carries still becomes the current state here, lasting 0.25 seconds
        /// and reporting IsName true. Unity instead warns that the state is missing and does not
        /// switch to it.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0) layer = 0;
            var clip = controller?.layers.Skip(layer).FirstOrDefault()?.FirstOrDefault(c => c.name == stateName)
                ?? controller?.layers.SelectMany(l => l).FirstOrDefault(c => c.name == stateName);
            float length = clip != null ? Math.Max(clip.length, 0.01f) : 0.25f;
            float offset = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime;
            states[layer] = new State { name = stateName, clip = clip, length = length, start = Time.time - offset * length };
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(names.TryGetValue(stateNameHash, out var n) ? n : stateNameHash.ToString(), layer, normalizedTime);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) =>
            Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) =>
            Play(stateHashName, layer, normalizedTimeOffset);
        /// <summary>CrossFade switches at once here, so a layer is never between two states.</summary>
        public bool IsInTransition(int layerIndex) => false;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = Current(layerIndex);
            return new AnimatorStateInfo { name = s.name, length = s.length, normalizedTime = (Time.time - s.start) / s.length };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var s = Current(layerIndex);
            return s.clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = s.clip } };
        }
    }

    public class Rigidbody2D : Component { public Vector2 velocity; }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public virtual Bounds bounds => new Bounds(transform.position + (Vector3)Scale(offset), Vector3.zero);
        protected Vector2 Scale(Vector2 v) { var s = transform.lossyScale; return new Vector2(v.x * Math.Abs(s.x), v.y * Math.Abs(s.y)); }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds => new Bounds(transform.position + (Vector3)Scale(offset), (Vector3)Scale(size));
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    /// <summary>Moves rigidbodies and reports box overlaps that start and end, once a frame.</summary>
    static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static void Clear() => touching.Clear();

        internal static void Step()
        {
            var objects = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
            // Bodies here move only by their set velocity, unlike Unity, where a Rigidbody2D falls
            // under gravity by default.
            foreach (var rb in objects.Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null))
                rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
            var colliders = objects.SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => !c.destroyed && c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null)) continue;
                    // Overlapping boxes here only receive messages and go on moving through each
                    // other. In Unity, non-trigger colliders on a dynamic body are pushed apart.
                    if (a.bounds.Intersects(b.bounds)) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            var ended = touching.Except(now).ToList();
            var started = now.Except(touching).ToList();
            touching = now;
            foreach (var (a, b) in ended) { Notify(a, b, "OnCollisionExit2D"); Notify(b, a, "OnCollisionExit2D"); }
            foreach (var (a, b) in started) { Notify(a, b, "OnCollisionEnter2D"); Notify(b, a, "OnCollisionEnter2D"); }
        }

        static void Notify(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy) return;
            var collision = new Collision2D { collider = other };
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, message, collision);
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour { public int sortingOrder; }
}

namespace UnityEngine.U2D
{
    public class PixelPerfectCamera : Behaviour { public int assetsPPU = 100; }
}

namespace UnityEngine.Tilemaps
{
    public class ITilemap { }
    public struct TileData { public Sprite sprite; public Color color; }
    public struct TileAnimationData { public Sprite[] animatedSprites; public float animationSpeed; public float animationStartTime; }
    public class TileBase : ScriptableObject
    {
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData) { }
        public virtual bool GetTileAnimationData(Vector3Int position, ITilemap tilemap, ref TileAnimationData tileAnimationData) => false;
    }
}
