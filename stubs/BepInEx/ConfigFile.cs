// Stand-in for the BepInEx loader's settings: a .cfg file of sections, keys, values and descriptions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        public string ConfigFilePath { get; }
        private readonly Dictionary<(string, string), string> stored = new Dictionary<(string, string), string>();
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();

        public ConfigFile(string configPath, bool saveOnInit)
        {
            ConfigFilePath = configPath;
            if (File.Exists(configPath))
            {
                string section = "";
                foreach (string raw in File.ReadAllLines(configPath))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        section = line.Substring(1, line.Length - 2);
                    else if (!line.StartsWith("#") && line.Contains('='))
                    {
                        int split = line.IndexOf('=');
                        stored[(section, line.Substring(0, split).Trim())] = line.Substring(split + 1).Trim();
                    }
                }
            }
            if (saveOnInit)
                Save();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T>(this, section, key, defaultValue, description);
            if (stored.TryGetValue((section, key), out string text))
                entry.BoxedValue = Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            // A second Bind of the same section and key adds another entry here, where BepInEx
            // returns the entry already bound.
            entries.Add(entry);
            Save();
            return entry;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath)));
            var text = new StringBuilder();
            string section = null;
            // Keys read from the file but never bound are not written back here, whereas BepInEx
            // keeps them.
            foreach (var entry in entries)
            {
                if (entry.Section != section)
                {
                    section = entry.Section;
                    text.Append($"[{section}]\n\n");
                }
                text.Append($"## {entry.Description}\n# Setting type: {entry.SettingType.Name}\n# Default value: {Format(entry.DefaultValue)}\n{entry.Key} = {Format(entry.BoxedValue)}\n\n");
            }
            File.WriteAllText(ConfigFilePath, text.ToString());
        }

        private static string Format(object value) => value is bool flag ? (flag ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public abstract class ConfigEntryBase
    {
        public ConfigFile ConfigFile { get; }
        public string Section { get; }
        public string Key { get; }
        public string Description { get; }
        public object DefaultValue { get; }
        public abstract Type SettingType { get; }
        public abstract object BoxedValue { get; set; }

        protected ConfigEntryBase(ConfigFile file, string section, string key, object defaultValue, string description)
        {
            ConfigFile = file;
            Section = section;
            Key = key;
            DefaultValue = defaultValue;
            Description = description;
        }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        private T value;

        internal ConfigEntry(ConfigFile file, string section, string key, T defaultValue, string description)
            : base(file, section, key, defaultValue, description) => value = defaultValue;

        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                // This stub saves on every set, even of an equal value, and raises no
                // SettingChanged event, unlike BepInEx.
                ConfigFile.Save();
            }
        }

        public override Type SettingType => typeof(T);
        /// <summary>
        /// Setting BoxedValue here does not save, unlike BepInEx, where it goes through Value.
        /// </summary>
        public override object BoxedValue { get => value; set => this.value = (T)value; }
    }
}
