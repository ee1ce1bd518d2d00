// Stand-in for Unity's UnityEngine.AssetBundle and Caching: a bundle file is a zip whose entries are TextAssets
// named by their paths (a file that is not one loads no bundle); LoadAsset finds an asset by its path or by its
// file name. Nothing is cached on disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal readonly byte[] data;
        internal readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        AssetBundle(byte[] data)
        {
            this.data = data;
            using (var zip = new ZipArchive(new MemoryStream(data)))
                foreach (var entry in zip.Entries)
                {
                    var bytes = new MemoryStream();
                    using (var s = entry.Open()) s.CopyTo(bytes);
                    assets[entry.FullName] = new TextAsset(Path.GetFileNameWithoutExtension(entry.Name), bytes.ToArray());
                }
        }

        // The bundle in a downloaded file; as in Unity, null when the file is not a bundle.
        internal static AssetBundle Load(byte[] data, string name)
        {
            try { return new AssetBundle(data) { name = name }; }
            catch (InvalidDataException) { return null; }
        }

        public string[] GetAllAssetNames() { return new List<string>(assets.Keys).ToArray(); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            foreach (var kv in assets)
                if ((string.Equals(kv.Key, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(kv.Key), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(kv.Key), name, StringComparison.OrdinalIgnoreCase))
                    && type.IsInstanceOfType(kv.Value)) return kv.Value;
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            assets.Clear();
            destroyed = true;
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }

        public static bool ClearCache() { return true; }
    }
}
