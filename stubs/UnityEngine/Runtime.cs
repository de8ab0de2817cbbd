// Stand-in for UnityEngine's runtime services: Time, Input, Application, Screen, PlayerPrefs,
// Random and Debug, on simulated time and a data folder of this machine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }

        /// <summary>
        /// Scaled and real time both advance by dt; nothing changes the time scale.
        /// </summary>
        internal static void Advance(float dt)
        {
            unscaledTime += dt;
            deltaTime = dt;
            time += dt;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        F1 = 282, F2, F3, F4,
    }

    /// <summary>
    /// Keys pressed by the host: a pressed key is down for one frame and up on the next.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }

        public static void PressKey(KeyCode key)
        {
            s_Down.Add(key);
            s_Held.Add(key);
        }

        internal static void EndFrame()
        {
            s_Up.Clear();
            foreach (KeyCode k in s_Down)
            {
                // GetKey is true only in the frame the key was pressed here; in Unity it stays
                // true for as long as the key is held down.
                s_Held.Remove(k);
                s_Up.Add(k);
            }
            s_Down.Clear();
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        /// <summary>
        /// The environment variable naming the data folder of saves and PlayerPrefs.
        /// </summary>
        public const string DataPathVariable = "GAME_DATA_PATH";

        public static int targetFrameRate { get; set; }
        public static bool isQuitting { get; private set; }
        /// <summary>
        /// Always local-network reachable in this stub, whereas Unity reports the device's actual
        /// connection state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".idlegame");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Asks the host to quit after the current frame.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 750 by 1334 here, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width { get { return 750; } }
        public static int height { get { return 1334; } }
        public static int sleepTimeout { get; set; }
    }

    /// <summary>
    /// Kept in PlayerPrefs.txt in the data folder, one "key\ttype\tvalue" line each, written at
    /// every change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                s_Values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();

        /// <summary>
        /// Float range: both ends inclusive.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)s_Random.NextDouble() * (max - min);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Both write to standard error, unlike Unity, which logs to its console and player log.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine("[Log] " + message); }
        public static void LogException(Exception e) { Console.Error.WriteLine("Exception: " + e); }
    }
}
