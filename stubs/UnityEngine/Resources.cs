// Stand-in for Unity's Resources and TextAsset: reads the Resources folder copied beside the program
// (text files as TextAsset, *.prefab descriptions as GameObject templates, other asset types as blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("") { }

        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            data = bytes;
        }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }

        public byte[] bytes { get { return data; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            if (typeof(Component).IsAssignableFrom(type))
                return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            var key = path + "|" + type.FullName;
            Object found;
            if (cache.TryGetValue(key, out found) && !Object.IsNull(found)) return found;
            found = LoadUncached(path, type);
            if (found != null) cache[key] = found;
            return found;
        }

        static Object LoadUncached(string path, Type type)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                var file = FindFile(path, ".prefab");
                if (file != null) return PrefabLoader.Load(file, name);
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var ext in textExtensions)
                {
                    var file = FindFile(path, ext);
                    if (file != null) return new TextAsset(name, File.ReadAllBytes(file));
                }
            }
            if (type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || type.IsAbstract) return null;
            // Any other concrete type gets a fresh blank object named after the last path segment
            // even when no file exists at the path, whereas Unity's Resources.Load returns null
            // when nothing is found there.
            Object blank;
            try
            {
                blank = (Object)Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                blank = (Object)RuntimeHelpers.GetUninitializedObject(type);
            }
            blank.name = name;
            return blank;
        }

        static string FindFile(string path, string ext)
        {
            var dir = Root;
            var parts = (path + ext).Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                var exact = Path.Combine(dir, parts[i]);
                bool last = i == parts.Length - 1;
                if (last ? File.Exists(exact) : Directory.Exists(exact)) { dir = exact; continue; }
                if (!Directory.Exists(dir)) return null;
                string match = null;
                foreach (var e in last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
                    if (string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { match = e; break; }
                if (match == null) return null;
                dir = match;
            }
            return dir;
        }

        /// <summary>
        /// Nothing is unloaded here, and the load cache keeps every object it holds, whereas Unity
        /// frees the assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        internal static void ClearCache() { cache.Clear(); }
    }
}
