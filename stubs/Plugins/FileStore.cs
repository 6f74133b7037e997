// Part of the stand-ins for Plugin.Settings and Plugin.SecureStorage: the phone keeps these values
// across restarts, so each store is a JSON file under the user's local application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Plugins
{
    internal class FileStore
    {
        private readonly string fileName;

        public FileStore(string fileName)
        {
            this.fileName = fileName;
        }

        private string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "NordeBex", fileName);

        public Dictionary<string, string> Read()
        {
            lock (this)
            {
                return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
            }
        }

        public bool Change(Action<Dictionary<string, string>> change)
        {
            lock (this)
            {
                var values = Read();
                change(values);
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
                return true;
            }
        }
    }
}
