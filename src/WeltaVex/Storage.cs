using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace WeltaVex
{
    /// <summary>
    /// Key/value store kept as one XML file per key in a folder under Application.persistentDataPath.
    /// Set keeps a value in memory; Save writes the set values to disk. Values are kept by their file
    /// path, so a store made once serves whichever persistentDataPath is current.
    /// </summary>
    public class Storage
    {
        private readonly string _folder;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Storage(string folder)
        {
            // The path is built on first use: AdHub creates its storage in its constructor, before
            // the engine may be asked for persistentDataPath.
            _folder = folder;
        }

        private string FolderPath
        {
            get { return Path.Combine(Application.persistentDataPath, _folder); }
        }

        /// <summary>
        /// Gives default(T) when the key was never set or its file cannot be read.
        /// </summary>
        public T Get<T>(string key)
        {
            object value;
            var path = Path.Combine(FolderPath, key);
            if (_values.TryGetValue(path, out value))
            {
                return (T)value;
            }
            if (!File.Exists(path))
            {
                return default(T);
            }
            try
            {
                using (var reader = File.OpenText(path))
                {
                    var result = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                    _values[path] = result;
                    return result;
                }
            }
            catch
            {
                return default(T);
            }
        }

        public void Set(string key, object value)
        {
            _values[Path.Combine(FolderPath, key)] = value;
        }

        public void Save()
        {
            Directory.CreateDirectory(FolderPath);
            foreach (var pair in _values)
            {
                if (Path.GetDirectoryName(pair.Key) != FolderPath)
                {
                    continue;
                }
                using (var writer = File.CreateText(pair.Key))
                {
                    new XmlSerializer(pair.Value.GetType()).Serialize(writer, pair.Value);
                }
            }
        }
    }
}
