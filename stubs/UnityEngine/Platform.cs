// A plain stand-in for the Unity engine: input, time, randomness, logging, the application and
// PlayerPrefs. Touches and keys come from the host (Host.touch, Host.keyDown) for one frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        public static int touchCount => Host.touch.HasValue ? 1 : 0;

        public static Touch GetTouch(int index) => Host.touch.Value;

        public static bool GetKeyDown(KeyCode key) => Host.keyDown == key;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        /// <summary>The upper bound is excluded.</summary>
        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp");

        /// <summary>The host may set it; the folder is made when it is read.</summary>
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(dataPath).FullName;
            set => dataPath = value;
        }

        public static void Quit() => Host.quitRequested = true;

        /// <summary>There is no browser: the URL is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    /// <summary>Kept in a file under persistentDataPath, so the values outlive a restart.</summary>
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Read() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value.ToString();
            File.WriteAllLines(FilePath, values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
