// Stand-in for the Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): plain values and a JSON prefs file, no obscuring.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// The structs only wrap a plain number. The prefs cache the file's dictionary and reload it
    /// whenever FilePath changes or an engine reset clears the loaded path. Every value is stored
    /// as a string, so GetInt or GetFloat on a key written by SetString parses that text and throws
    /// if it is not a number.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        [SerializeField] private int value;

        public ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt obscured) { return obscured.value; }
        public static ObscuredInt operator ++(ObscuredInt obscured) { return new ObscuredInt(obscured.value + 1); }
        public static ObscuredInt operator --(ObscuredInt obscured) { return new ObscuredInt(obscured.value - 1); }

        public bool Equals(ObscuredInt other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredInt other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    [Serializable]
    public struct ObscuredDecimal : IEquatable<ObscuredDecimal>
    {
        [SerializeField] private decimal value;

        public ObscuredDecimal(decimal value) { this.value = value; }

        public static implicit operator ObscuredDecimal(decimal value) { return new ObscuredDecimal(value); }
        public static implicit operator decimal(ObscuredDecimal obscured) { return obscured.value; }

        public bool Equals(ObscuredDecimal other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ObscuredDecimal other && Equals(other); }
        public override int GetHashCode() { return value.GetHashCode(); }
        public override string ToString() { return value.ToString(); }
        public string ToString(string format) { return value.ToString(format); }
    }

    // One JSON file of string values in $SAVE_DIR (else <temp>/planet-game/save), written on every change.
    public static class ObscuredPrefs
    {
        private static string sLoadedPath = null;
        private static Dictionary<string, string> sValues = new Dictionary<string, string>();

        static ObscuredPrefs()
        {
            Engine.Resetting += () => sLoadedPath = null;
        }

        public static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("SAVE_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Path.GetTempPath(), "planet-game", "save");
                }
                return Path.Combine(dir, "prefs.json");
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                string path = FilePath;
                if (path != sLoadedPath)
                {
                    sValues = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                    sLoadedPath = path;
                }
                return sValues;
            }
        }

        private static void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(sLoadedPath));
            File.WriteAllText(sLoadedPath, JsonSerializer.Serialize(sValues));
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Write();
        }

        private static string Get(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : null;
        }

        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) ?? defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value = Get(key);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string value = Get(key);
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Write();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }

        // Every change is already on disk.
        public static void Save()
        {
        }
    }
}
