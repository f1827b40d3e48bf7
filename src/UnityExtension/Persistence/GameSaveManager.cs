using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using GameLibrary.Persistence;
using GameLibrary.Security;
using UnityEngine;

namespace UnityExtension.Persistence
{
    /// <summary>
    /// Saves objects as XML files (ClassSerializer's format), optionally encrypted, in one folder
    /// per type under Application.persistentDataPath. A name may contain folders.
    /// </summary>
    public static class GameSaveManager
    {
        /// <summary>
        /// The file of that name in the folder of the type.
        /// </summary>
        public static string GetPath(Type type, string name)
        {
            return Path.Combine(Application.persistentDataPath, type.Name, name);
        }

        /// <summary>
        /// Writes the object to the path, creating its folders. Uses no engine state, so it may run
        /// on a worker thread.
        /// </summary>
        public static void SaveToPath<T>(T value, string path)
        {
            WriteText(path, ClassSerializer.Serialize(value));
        }

        /// <summary>
        /// The object in the file, or null when the file is missing or unreadable.
        /// </summary>
        public static T LoadFromPath<T>(string path)
        {
            var text = ReadText(path);
            if (text == null)
            {
                return default(T);
            }

            try
            {
                return ClassSerializer.Deserialize<T>(text);
            }
            catch (InvalidOperationException)
            {
                return default(T);
            }
        }

        public static void Save<T>(T value, string name)
        {
            SaveToPath(value, GetPath(typeof(T), name));
        }

        /// <summary>
        /// The object saved under that name, or null.
        /// </summary>
        public static T Load<T>(string name)
        {
            return LoadFromPath<T>(GetPath(typeof(T), name));
        }

        /// <summary>
        /// The paths of the files saved for the type, sorted; their file names are the names.
        /// </summary>
        public static IEnumerable<string> LoadFiles<T>()
        {
            var folder = Path.Combine(Application.persistentDataPath, typeof(T).Name);
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<string>();
            }

            return Directory.GetFiles(folder).OrderBy(x => x, StringComparer.Ordinal).ToList();
        }

        /// <summary>
        /// Saves the object encrypted with the key.
        /// </summary>
        public static void SaveEncrypted<T>(T value, string name, string key)
        {
            WriteText(GetPath(typeof(T), name), StringCipher.Encrypt(ClassSerializer.Serialize(value), key));
        }

        /// <summary>
        /// The object saved encrypted under that name, or null when there is none or it does not
        /// decrypt with the key.
        /// </summary>
        public static T LoadEncrypted<T>(string name, string key)
        {
            var text = ReadText(GetPath(typeof(T), name));
            if (text == null)
            {
                return default(T);
            }

            try
            {
                return ClassSerializer.Deserialize<T>(StringCipher.Decrypt(text, key));
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException || e is InvalidOperationException)
            {
                return default(T);
            }
        }

        private static void WriteText(string path, string text)
        {
            path = ToLocalPath(path);
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }

            File.WriteAllText(path, text);
        }

        private static string ReadText(string path)
        {
            path = ToLocalPath(path);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>
        /// Paths written with Windows separators (Assets\Resources\...) name folders here too.
        /// </summary>
        private static string ToLocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
