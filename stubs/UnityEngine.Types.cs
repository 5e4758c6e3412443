// Stand-in for the Unity engine (UnityEngine), its values and services: vectors and colours, game time,
// random numbers, keys, the screen, resources beside the program and player prefs in a file.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    // Game time: the player's frames of 1/60 s; real time is game time here.
    public static class Time
    {
        internal static int _frame;

        internal static double Now { get { return _frame / 60.0; } }
        public static int frameCount { get { return _frame; } }
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return (float)Now; } }
        public static float realtimeSinceStartup { get { return (float)Now; } }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Min(float a, float b) { return Math.Min(a, b); }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return (max > min) ? _random.Next(min, max) : min; }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return _pressed.Contains(key); }

        // The host: the key is down in the next frame.
        public static void PressKey(KeyCode key) { _pressed.Add(key); }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }

        // The host: its loop ends once the game asked to quit.
        public static bool isQuitRequested { get; internal set; }

        public static void Quit()
        {
            Debug.Log("Application::Quit()");
            isQuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    // Resources: the files under Resources/ beside the program, found by name without extension.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
            return (files.Length == 0) ? null : new TextAsset(File.ReadAllText(files[0])) as T;
        }
    }

    // Player prefs: key=value lines in playerprefs.txt in the working folder, read at launch.
    public static class PlayerPrefs
    {
        private const string _kFile = "playerprefs.txt";
        internal static Dictionary<string, string> _prefs;

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (_prefs == null)
                {
                    _prefs = new Dictionary<string, string>();
                    foreach (string line in File.Exists(_kFile) ? File.ReadAllLines(_kFile) : new string[0])
                    {
                        int split = line.IndexOf('=');
                        if (split > 0) _prefs[line.Substring(0, split).Trim()] = line.Substring(split + 1).Trim();
                    }
                }
                return _prefs;
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }

        public static int GetInt(string key, int defaultValue)
        {
            string text;
            int value;
            return (Prefs.TryGetValue(key, out text) && int.TryParse(text, out value)) ? value : defaultValue;
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pref in Prefs) lines.Add(pref.Key + "=" + pref.Value);
            File.WriteAllLines(_kFile, lines);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public class WaitForEndOfFrame { }
}
