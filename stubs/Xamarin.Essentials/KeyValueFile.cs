// Stand-in for Xamarin.Essentials storage: string values by key in a JSON file in the app data
// folder, used by Preferences and SecureStorage.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    class KeyValueFile
    {
        readonly string fileName;

        public KeyValueFile(string fileName)
        {
            this.fileName = fileName;
        }

        string FilePath => Path.Combine(FileSystem.AppDataDirectory, fileName);

        /// <summary>
        /// The value kept for the key, or null when there is none.
        /// </summary>
        public string Get(string key)
        {
            lock (this)
                return Load().TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// Keeps the value for the key; null removes the key.
        /// </summary>
        public void Set(string key, string value)
        {
            lock (this)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Directory.CreateDirectory(FileSystem.AppDataDirectory);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }

        Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }
    }
}
