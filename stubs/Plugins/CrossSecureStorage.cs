// Stand-in for Plugin.SecureStorage: the phone's keychain, kept in a file of its own.
using Plugins;

namespace Plugin.SecureStorage
{
    public interface ISecureStorage
    {
        string GetValue(string key, string defaultValue = null);

        bool SetValue(string key, string value);

        bool HasKey(string key);

        bool DeleteKey(string key);
    }

    public static class CrossSecureStorage
    {
        public static ISecureStorage Current { get; } = new FileSecureStorage();

        private class FileSecureStorage : ISecureStorage
        {
            /// <summary>
            /// Values sit in a plain JSON file, not the platform keychain.
            /// </summary>
            private readonly FileStore store = new FileStore("securestorage.json");

            public string GetValue(string key, string defaultValue = null)
            {
                return store.Read().TryGetValue(key, out var value) ? value : defaultValue;
            }

            public bool SetValue(string key, string value)
            {
                return value != null && store.Change(values => values[key] = value);
            }

            public bool HasKey(string key)
            {
                return store.Read().ContainsKey(key);
            }

            public bool DeleteKey(string key)
            {
                return store.Change(values => values.Remove(key));
            }
        }
    }
}
