// Stand-in for UnityEngine's built-in components: Camera, AudioSource, ParticleSystem and BoxCollider.
namespace UnityEngine
{
    // Screen and world coordinates are the same here (the UI's coordinates).
    public sealed class Camera : Behaviour
    {
        internal static Camera fallback;
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                // When no enabled camera is tagged MainCamera, a fallback camera is created once
                // and returned from then on, unlike Unity, which returns null.
                if (fallback == null)
                    fallback = EngineLoop.Asset(() => new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>());
                return fallback;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// In this stub Play only sets isPlaying, which stays true until Stop even for a clip that
        /// does not loop, unlike Unity. PlayOneShot has no effect.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public sealed class ParticleSystem : Component
    {
        MinMaxCurve rotation;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule(this);
        public void Play(bool withChildren = true) => Set(true, withChildren);
        public void Stop(bool withChildren = true) => Set(false, withChildren);
        void Set(bool playing, bool withChildren)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) ps.isPlaying = playing;
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startRotation { get => ps.rotation; set => ps.rotation = value; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) { this.constant = constant; mode = ParticleSystemCurveMode.Constant; }
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get; set; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
}
