// Stand-in for UnityEngine.Resources: assets that the run registers under a path (Resources.Add),
// and text files under a folder the run can set; anything else loads as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public partial class Resources
    {
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>Folder whose files load as TextAssets by their path without extension (null: none).</summary>
        public static string folder;

        /// <summary>Registers an asset under a Resources path.</summary>
        public static void Add(string path, Object asset) => s_assets[path] = asset;

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (s_assets.TryGetValue(path, out var a) && !Object.IsNull(a) && systemTypeInstance.IsInstanceOfType(a)) return a;
            if (folder != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(folder))
            {
                var dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
                if (file != null) { var t = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) }; s_assets[path] = t; return t; }
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
