// Stand-in for Plugin.Settings: the phone's application settings, kept in a file.
using System;
using System.Globalization;
using Plugins;

namespace Plugin.Settings
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue = default(T));

        bool AddOrUpdateValue<T>(string key, T value);

        bool Contains(string key);

        void Remove(string key);
    }

    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        private class FileSettings : ISettings
        {
            private readonly FileStore store = new FileStore("settings.json");

            public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
            {
                // Stored text goes back through Convert.ChangeType, so Guid, which it can't make
                // from a string, throws InvalidCastException here, whereas the real plugin reads
                // Guid back.
                return store.Read().TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;
            }

            /// <summary>
            /// A null value removes the key.
            /// </summary>
            public bool AddOrUpdateValue<T>(string key, T value)
            {
                return store.Change(values =>
                {
                    if (value == null) values.Remove(key);
                    else values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                });
            }

            public bool Contains(string key)
            {
                return store.Read().ContainsKey(key);
            }

            public void Remove(string key)
            {
                store.Change(values => values.Remove(key));
            }
        }
    }
}
