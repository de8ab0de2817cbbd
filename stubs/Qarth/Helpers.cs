// Stand-in for Qarth's small helpers: Log, RandomHelper, Helper's string parsing, RegexHelper,
// EInt, the Run delegate and handler creation by class name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Qarth
{
    public delegate void Run();

    public static class Log
    {
        static string Format(object msg, object[] args)
        {
            return args == null || args.Length == 0 ? Convert.ToString(msg) : string.Format(Convert.ToString(msg), args);
        }

        public static void i(object msg, params object[] args) { Console.Error.WriteLine("[I] " + Format(msg, args)); }
        public static void w(object msg, params object[] args) { Console.Error.WriteLine("[W] " + Format(msg, args)); }
        public static void e(object msg, params object[] args) { Console.Error.WriteLine("[E] " + Format(msg, args)); }
    }

    public static class RandomHelper
    {
        static System.Random s_Random = new System.Random();

        public static int seed
        {
            set { s_Random = new System.Random(value); }
        }

        /// <summary>
        /// min inclusive, max exclusive.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : s_Random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + (float)s_Random.NextDouble() * (max - min);
        }
    }

    public static class Helper
    {
        public static float String2Float(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static int String2Int(string value)
        {
            return int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool String2Bool(string value)
        {
            return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// "x,y,z" (or another separator); missing parts are 0.
        /// </summary>
        public static Vector3 String2Vector3(string value, char separator = ',')
        {
            float[] f = value.Split(separator).Select(String2Float).ToArray();
            return new Vector3(f.Length > 0 ? f[0] : 0, f.Length > 1 ? f[1] : 0, f.Length > 2 ? f[2] : 0);
        }
    }

    /// <summary>
    /// Replaces each registered key in a text with what its getter answers.
    /// </summary>
    public class RegexHelper
    {
        readonly Dictionary<string, Func<string>> m_Process = new Dictionary<string, Func<string>>();

        public void RegisterKeyProcess(string key, Func<string> getter)
        {
            m_Process[key] = getter;
        }

        public string ProcessString(string raw)
        {
            foreach (KeyValuePair<string, Func<string>> pair in m_Process)
            {
                raw = raw.Replace(pair.Key, pair.Value());
            }
            return raw;
        }
    }

    /// <summary>
    /// Qarth's guarded int, holding the plain value.
    /// </summary>
    public struct EInt
    {
        readonly int m_Value;

        public EInt(int value)
        {
            m_Value = value;
        }

        public static implicit operator int(EInt e) { return e.m_Value; }
        public static implicit operator EInt(int v) { return new EInt(v); }

        public override string ToString() { return m_Value.ToString(); }
    }

    public interface IBaseHandler
    {
    }

    public static class HandlerExtensions
    {
        /// <summary>
        /// Creates an instance of the class of that name (short or full) from the loaded
        /// assemblies; null when there is none.
        /// </summary>
        public static T CreateHandler<T>(this string className) where T : class
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in a.GetTypes())
                {
                    if ((t.Name == className || t.FullName == className) && typeof(T).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        return (T)Activator.CreateInstance(t, true);
                    }
                }
            }
            Log.e("CreateHandler: no class " + className);
            return null;
        }
    }
}
