// Stand-in for BepInEx, the plug-in loader: plugin attributes, BaseUnityPlugin and a real INI-like config file on disk.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public static partial class Paths
    {
        public static string ConfigPath = Path.Combine("BepInEx", "config");
    }

    public abstract partial class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class BepInDependency : Attribute
    {
        [Flags]
        public enum DependencyFlags
        {
            HardDependency = 1
        }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class BepInPlugin : Attribute
    {
        public string GUID, Name, Version;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }
}

namespace BepInEx.Configuration
{
    public partial class ConfigDefinition
    {
        public string Section, Key;

        public ConfigDefinition(string section, string key)
        {
            Section = section;
            Key = key;
        }
    }

    public partial class ConfigDescription
    {
        public ConfigDescription(string description)
        {
        }
    }

    public partial class ConfigEntry<T>
    {
        public T Value;
    }

    public partial class ConfigFile
    {
        public readonly string ConfigFilePath;
        private readonly Dictionary<(string, string), string> values = new Dictionary<(string, string), string>();

        public ConfigFile(string path)
        {
            ConfigFilePath = path;
            if (File.Exists(path))
            {
                string section = "";
                foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#'))
                {
                    int eq = line.IndexOf('=');
                    if (line[0] == '[')
                    {
                        section = line.Trim('[', ']');
                    }
                    else if (eq > 0)
                    {
                        values[(section, line.Substring(0, eq).Trim())] = line.Substring(eq + 1).Trim();
                    }
                }
            }
        }

        public ConfigEntry<T> Bind<T>(ConfigDefinition configDefinition, T defaultValue, ConfigDescription configDescription = null)
        {
            var entry = new ConfigEntry<T> { Value = defaultValue };
            var id = (configDefinition.Section, configDefinition.Key);
            if (values.TryGetValue(id, out var text))
            {
                entry.Value = (T)(typeof(T).IsEnum ? Enum.Parse(typeof(T), text) : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
            }
            values[id] = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath)));
            File.WriteAllLines(ConfigFilePath, values.Keys.Select(k => k.Item1).Distinct().SelectMany(s =>
                new[] { "[" + s + "]" }.Concat(values.Where(v => v.Key.Item1 == s).Select(v => v.Key.Item2 + " = " + v.Value)).Append("")));
            return entry;
        }
    }
}
