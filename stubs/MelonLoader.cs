// Stand-in for the MelonLoader mod loader (MelonMod, MelonInfo, MelonLogger, MelonPreferences,
// MelonLoaderBase, RegisterTypeInIl2Cpp) and Unhollower's ClassInjector: the members the mod
// calls. The loader itself is the host's part (see example/).
using System;
using System.Collections.Generic;
using System.IO;

namespace MelonLoader
{
    public abstract class MelonMod
    {
        public virtual void OnApplicationStart() { }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public class MelonInfoAttribute : Attribute
    {
        public MelonInfoAttribute(Type type, string name, string version, string author, string downloadLink = null)
        {
            SystemType = type;
            Name = name;
            Version = version;
            Author = author;
        }

        public Type SystemType { get; }
        public string Name { get; }
        public string Version { get; }
        public string Author { get; }
    }

    // Marks a component type that the loader registers in Il2Cpp.
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterTypeInIl2Cpp : Attribute { }

    public static class MelonLogger
    {
        public static void Log(string text) { Console.WriteLine(text); }
        public static void Msg(string text) { Console.WriteLine(text); }
    }

    public static class MelonLoaderBase
    {
        // The UserData folder in the current directory, created when missing.
        public static string UserDataPath { get { return Directory.CreateDirectory(Path.Combine(Directory.GetCurrentDirectory(), "UserData")).FullName; } }
    }

    // Entries live in memory; a value already in UserData/MelonPreferences.cfg
    // ("[Category]" lines, then "name = value") is kept over the default.
    public static class MelonPreferences
    {
        static readonly Dictionary<string, object> entries = new Dictionary<string, object>();

        public static void CreateCategory(string category) { }

        public static void CreateEntry<T>(string category, string name, T defaultValue)
        {
            string saved = Read(category, name);
            entries[category + "." + name] = saved == null ? defaultValue : (T)Convert.ChangeType(saved, typeof(T));
        }

        public static T GetEntryValue<T>(string category, string name) { return (T)entries[category + "." + name]; }

        static string Read(string category, string name)
        {
            string path = Path.Combine(MelonLoaderBase.UserDataPath, "MelonPreferences.cfg");
            if (!File.Exists(path)) return null;
            string section = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[")) section = line.Trim('[', ']');
                int eq = line.IndexOf('=');
                if (section == category && eq > 0 && line.Substring(0, eq).Trim() == name)
                    return line.Substring(eq + 1).Trim().Trim('"');
            }
            return null;
        }
    }
}

namespace UnhollowerRuntimeLib
{
    public static class ClassInjector
    {
        public static readonly HashSet<Type> registered = new HashSet<Type>();

        public static void RegisterTypeInIl2Cpp<T>() { registered.Add(typeof(T)); }
    }
}
