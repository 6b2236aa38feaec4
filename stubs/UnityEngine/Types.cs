// Stand-in for Unity's value types, time, random numbers, logging, and the plain components
// (text mesh, particles, audio, sprites) the game's scripts use; the UI components are below.
using System;

namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white { get { return new Color(1, 1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0, 1); } }
        /// <summary>
        /// Red prints as "red" here. Unity formats every color, red included, as RGBA with its four
        /// channels.
        /// </summary>
        public override string ToString() { return this == red ? "red" : $"RGBA({r}, {g}, {b}, {a})"; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();
        public static void InitState(int seed) { generator = new System.Random(seed); }
        public static int Range(int min, int max) { return min < max ? generator.Next(min, max) : min; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    /// <summary>A blank placeholder for missing art: only its name.</summary>
    public class Sprite : Object { }

    /// <summary>A blank placeholder for missing sound: only its name.</summary>
    public class AudioClip : Object { }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, and PlayOneShot leaves it unchanged. In Unity it turns
        /// false once a clip that does not loop has finished.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Text : Component
    {
        public string text = string.Empty;
    }

    /// <summary>A button: onClick is the handler the scene wires to it.</summary>
    public class Button : Component
    {
        public bool interactable = true;
        public Action onClick;
    }

    /// <summary>A slider: onValueChanged is the handler the scene wires to it.</summary>
    public class Slider : Component
    {
        float current;
        public Action onValueChanged;

        public float value
        {
            get { return current; }
            // Every assignment fires onValueChanged with the value unclamped. Unity's slider
            // clamps to its range and fires only when the value actually changes.
            set { current = value; onValueChanged?.Invoke(); }
        }
    }
}
