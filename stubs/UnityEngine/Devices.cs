// Stand-in for the Unity engine: renderers, sound, effects, animation, camera and 2D colliders.
// Nothing is drawn or heard: sounds, effects and animation triggers are printed as they start.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public bool flipX;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(); }
    }

    public class MeshRenderer : Renderer
    {
        readonly Dictionary<string, Color> block = new Dictionary<string, Color>();

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block.Clear();
            foreach (KeyValuePair<string, Color> p in properties.colors) block[p.Key] = p.Value;
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.colors.Clear();
            foreach (KeyValuePair<string, Color> p in block) dest.colors[p.Key] = p.Value;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Only prints the trigger name; unlike Unity's Animator, this stub has no state machine or
        /// parameters for the trigger to change.
        /// </summary>
        public void SetTrigger(string name) { Engine.Print("[anim] " + gameObject.name + " " + name); }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays for the clip's length of game time; each sound it starts is printed.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        float endsAt;

        public bool isPlaying { get { return Time.time < endsAt; } }

        public void Play()
        {
            if (clip == null) return;
            endsAt = Time.time + clip.length;
            Engine.Print("[sound] " + gameObject.name + " " + clip.name + ", volume " + Engine.Format(volume));
        }

        public void Stop() { endsAt = 0f; }

        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot == null) return;
            endsAt = System.Math.Max(endsAt, Time.time + oneShot.length);
            Engine.Print("[sound] " + gameObject.name + " " + oneShot.name + ", volume " + Engine.Format(volume * volumeScale));
        }
    }

    /// <summary>An effect; a spawned one prints its name and place when it wakes.</summary>
    public class ParticleSystem : Component
    {
        float duration = 5f;
        bool loop = true;
        MinMaxCurve lifetime = new MinMaxCurve(5f);

        public MainModule main { get { return new MainModule(this); } }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
            public MinMaxCurve startLifetime { get { return system.lifetime; } set { system.lifetime = value; } }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
        }

        internal override void DoAwake()
        {
            Engine.Print("[effect] " + gameObject.name + " at " + Engine.Format(transform.position) + (loop ? ", looping" : ""));
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;
        public bool orthographic;

        /// <summary>The camera on the active object tagged MainCamera.</summary>
        public static Camera main
        {
            // Checks only the tag and the active object. Unity's Camera.main also skips a camera
            // that is disabled, while this stub can still return it.
            get { return Engine.All(true).Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size { get { return new Vector2(1, 1); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Size { get { return size; } }
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Holds only a gravityScale. Nothing in this stub moves bodies or applies gravity, unlike
        /// Unity's 2D physics.
        /// </summary>
        public float gravityScale = 1f;
    }
}
