// Stand-in for the Unity engine's built-in components and assets: Camera, renderers, sprites and
// textures, audio, animation, particles and the 2D physics (Rigidbody2D, colliders, Physics2D).
// They keep the state the scripts set and read and output nothing; the 2D physics moves bodies by
// their velocity and reports overlaps of axis-aligned boxes as trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; internal set; } = 5f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

        public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        /// <summary>
        /// Treats the camera as orthographic and unrotated, looking along +z. Rotation, projection
        /// type and clip planes are ignored, though Unity takes them into account.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position;
            float vx = (s.x / Screen.width - rect.x) / rect.width, vy = (s.y / Screen.height - rect.y) / rect.height;
            return new Vector3(c.x + (vx - 0.5f) * 2f * orthographicSize * aspect, c.y + (vy - 0.5f) * 2f * orthographicSize, c.z + s.z);
        }

        internal Bounds View => new Bounds(transform.position, new Vector3(2f * orthographicSize * aspect, 2f * orthographicSize, float.MaxValue));
    }

    public class Renderer : Component
    {
        bool shown = true;

        public bool enabled { get { return shown; } set { shown = value; } }
        public int sortingOrder { get; set; }
        public Material material { get; set; }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>
        /// Checks only overlap in x and y with the main camera's view, where Unity's isVisible is
        /// true when any camera, the Scene view included, renders it.
        /// </summary>
        public bool isVisible
        {
            get
            {
                var cam = Camera.main;
                return enabled && gameObject.activeInHierarchy && HasImage && cam != null && bounds.Intersects2D(cam.View);
            }
        }

        internal virtual bool HasImage => true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override bool HasImage => sprite != null;

        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = sprite != null ? sprite.bounds.size : Vector3.zero;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x) * size.x, Math.Abs(s.y) * size.y, Math.Abs(s.z) * size.z));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        internal readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Texture : Object
    {
        public int width { get; protected set; } = 100;
        public int height { get; protected set; } = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        Texture2D image;
        Rect area;

        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(area.width / 100f, area.height / 100f, 0.2f));
        public Texture2D texture => image;

        /// <summary>
        /// The pivot is ignored and 100 pixels make a unit, so sprite bounds are always centred on
        /// the transform; Unity offsets them by the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { image = texture, area = rect };

        /// <summary>A blank placeholder picture of the given size in pixels (100 pixels a world unit).</summary>
        internal static Sprite Blank(string name, float width = 100f, float height = 100f)
        {
            var s = Create(new Texture2D((int)width, (int)height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }

        internal Shader shader;
        public Texture mainTexture { get; set; }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
        internal AudioClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; internal set; } = 1f;
    }

    public class AnimationClip : Object
    {
        internal AnimationClip() { }
        internal AnimationClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; internal set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;

        [NonSerialized] bool playing, paused;
        [NonSerialized] float playTime, delay;

        public bool isPlaying => playing && !paused;

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            playTime = 0f;
            delay = 0f;
        }

        public void PlayDelayed(float delaySeconds)
        {
            Play();
            delay = delaySeconds;
        }

        public void Stop() { playing = paused = false; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        public void PlayOneShot(AudioClip oneShot) => Engine.sounds.Add(oneShot?.name);

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.sounds.Add(clip?.name);

        internal override void OnEngineAwake()
        {
            if (playOnAwake && enabled) Play();
        }

        /// <summary>
        /// Playback advances in unscaled seconds with no regard to pitch, where Unity at pitch 2
        /// ends a clip in half its length.
        /// </summary>
        internal void Tick()
        {
            if (!playing || paused || !enabled) return;
            if (delay > 0f) { delay -= Time.unscaledDeltaTime; return; }
            playTime += Time.unscaledDeltaTime;
            if (!loop && playTime >= clip.length) playing = false;
        }
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip) { this.clip = clip; }

        public AnimationClip clip { get; }
    }

    /// <summary>What an animator's controller does; the host gives each animator that needs to move
    /// something the smallest controller that does it.</summary>
    internal abstract class RuntimeAnimatorController : Object
    {
        public abstract void Update(Animator animator);
        public virtual AnimationClip Clip(Animator animator) => null;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] internal Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal RuntimeAnimatorController controller;

        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// A trigger stays true until the controller clears it; Unity resets a trigger once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = controller?.Clip(this);
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(clip) };
        }

        internal void Tick()
        {
            if (enabled && controller != null) controller.Update(this);
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 1f;
        internal bool playOnAwake = true;
        [NonSerialized] internal float simulatedTime;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren) => isPlaying = false;

        public void Simulate(float t, bool withChildren, bool restart)
        {
            simulatedTime = restart ? t : simulatedTime + t;
        }

        internal override void OnEngineAwake()
        {
            if (playOnAwake) isPlaying = true;
        }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }

        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);

        /// <summary>
        /// Mass is taken as 1 and there is no gravity or drag. A Force of (10, 0) with a 0.02 fixed
        /// step adds 0.2 to velocity.x, whatever the body's mass.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            var dv = mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
            velocity = new Vector2(velocity.x + dv.x, velocity.y + dv.y);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        /// <summary>The box the prefab gives; zero means the sprite's bounds.</summary>
        internal Vector2 size;

        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                Vector3 box = size.x != 0 || size.y != 0 ? (Vector3)size
                    : GetComponent<SpriteRenderer>()?.sprite?.bounds.size ?? Vector3.one;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x) * box.x, Math.Abs(s.y) * box.y, 0f));
            }
        }

        internal Rigidbody2D Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb) return rb;
                }
                return null;
            }
        }
    }

    public class PolygonCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) { gameObject = other.gameObject; }

        public GameObject gameObject { get; }
    }

    public static class Physics2D
    {
        static bool[,] ignoredLayers = new bool[32, 32];
        static HashSet<long> ignoredPairs = new HashSet<long>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) => ignoredPairs.Add(Key(collider1, collider2));

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = true;
        }

        internal static long Key(Collider2D a, Collider2D b) => ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id);

        static bool Live(Collider2D c) => c.Alive && c.enabled && c.gameObject.Alive && c.gameObject.activeInHierarchy;

        /// <summary>
        /// Overlaps only send messages: bodies pass through each other with their velocities
        /// unchanged, where Unity pushes non-trigger colliders apart. Circles and polygons are
        /// tested as boxes.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Engine.Active<Rigidbody2D>())
                rb.transform.position = rb.transform.position + (Vector3)(rb.velocity * dt);
            var colliders = Engine.Active<Collider2D>().Where(c => c.enabled).ToList();
            var touching = new HashSet<long>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!Live(a) || !Live(b) || a.gameObject == b.gameObject) continue;
                    Rigidbody2D ra = a.Body, rb = b.Body;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (ignoredLayers[a.gameObject.layer, b.gameObject.layer] || ignoredPairs.Contains(Key(a, b))) continue;
                    if (!a.bounds.Intersects2D(b.bounds)) continue;
                    touching.Add(Key(a, b));
                    Engine.Contact(a, b, true);
                }
            foreach (var pair in Engine.Contacts)
                if (!touching.Contains(Key(pair.Key, pair.Value))) Engine.Contact(pair.Key, pair.Value, false);
        }
    }
}
