using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace WeltaVex
{
    /// <summary>
    /// Key/value store kept as one XML file per key in a folder under Application.persistentDataPath.
    /// Set keeps a value in memory until Save writes it; Get reads a saved value from its file.
    /// </summary>
    public class Storage
    {
        private readonly string _folder;
        private readonly Dictionary<string, object> _unsaved = new Dictionary<string, object>();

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
            if (_unsaved.TryGetValue(key, out value))
            {
                return (T)value;
            }
            var path = Path.Combine(FolderPath, key);
            if (!File.Exists(path))
            {
                return default(T);
            }
            try
            {
                using (var reader = File.OpenText(path))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
            }
            catch
            {
                return default(T);
            }
        }

        public void Set(string key, object value)
        {
            _unsaved[key] = value;
        }

        public void Save()
        {
            Directory.CreateDirectory(FolderPath);
            foreach (var pair in _unsaved)
            {
                using (var writer = File.CreateText(Path.Combine(FolderPath, pair.Key)))
                {
                    new XmlSerializer(pair.Value.GetType()).Serialize(writer, pair.Value);
                }
            }
            _unsaved.Clear();
        }
    }
}
