// Stand-in for the Unity engine: camera, sprites, text assets, audio, animation and effects. It draws
// nothing and sounds nothing; a playing AudioSource moves timeSamples on with time, and a playing
// Animation moves its clip's time on and calls the clip's events on the object's scripts.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Here main is the first live Camera found, not the camera tagged MainCamera as in Unity.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
        /// <summary>
        /// Returns the point unchanged, unlike Unity, which maps screen coordinates through the
        /// camera's projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public sealed class AudioClip : Object
    {
        public int frequency { get; private set; }
        public int samples { get; private set; }
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The channels and stream arguments are ignored, and the clip holds no sample data.
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        double position;

        public int timeSamples { get { return (int)position; } set { position = value; } }

        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; position = 0; }

        internal void Advance(float deltaTime)
        {
            if (!isPlaying) return;
            position += clip.frequency * (double)deltaTime;
            if (position < clip.samples) return;
            if (loop) position -= clip.samples;
            else Stop();
        }
    }

    public sealed class AnimationEvent
    {
        public string functionName;
        public float time;
    }

    public sealed class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public sealed class AnimationState
    {
        public float speed = 1f;
        internal float time;
        internal AnimationClip clip;
    }

    public class Animation : Behaviour
    {
        readonly System.Collections.Generic.Dictionary<string, AnimationState> states = new System.Collections.Generic.Dictionary<string, AnimationState>();
        AnimationState playing;

        public AnimationClip clip;

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var state)) states[name] = state = new AnimationState();
                return state;
            }
        }

        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            playing = this[animation];
            playing.time = 0f;
            return playing.clip != null;
        }
        public void Stop() { playing = null; }

        internal void Advance(float deltaTime)
        {
            if (playing?.clip == null) return;
            var state = playing;
            float from = state.time;
            state.time += deltaTime * state.speed;
            foreach (var e in state.clip.events)
                if (from < e.time && e.time <= state.time)
                    foreach (var mb in gameObject.components.OfType<MonoBehaviour>().ToArray()) Engine.Send(mb, e.functionName);
            if (playing == state && state.time >= state.clip.length) playing = null;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
