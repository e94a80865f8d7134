// A plain stand-in for the Unity engine, not Unity itself: time, input, saved values, logging and the
// components that src/ only sets or plays; nothing is drawn or heard, what they were told is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime;
        public static float time;
        /// <summary>
        /// Unscaled: it counts the frames' own time, so runs repeat exactly.
        /// </summary>
        public static float realtimeSinceStartup;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        /// <summary>
        /// Set by the host while the screen is pressed.
        /// </summary>
        public static bool mouseHeld;
        static bool heldLastFrame;

        /// <summary>
        /// The button number is ignored, so every button reads as the one held flag; Unity tracks
        /// each button apart.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseHeld;
        public static bool GetMouseButtonDown(int button) => mouseHeld && !heldLastFrame;
        public static bool GetMouseButtonUp(int button) => !mouseHeld && heldLastFrame;

        internal static void EndFrame() => heldLastFrame = mouseHeld;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the run and are never written out, while Unity
        /// keeps PlayerPrefs between sessions.
        /// </summary>
        internal static Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// What was drawn, in order.
        /// </summary>
        public static List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();

        public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to, color));
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, int> parameters = new Dictionary<string, int>();
        public string state;

        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public bool GetBool(string name) => GetInteger(name) == 1;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out int value) ? value : 0;
        public void Play(string stateName) => state = stateName;
    }

    public class Camera : Behaviour
    {
        public Color backgroundColor;

        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        /// <summary>
        /// Once set, isPlaying stays true, as nothing here ends playback; in Unity it turns false
        /// when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
