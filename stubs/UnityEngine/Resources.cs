// Stand-in for the Unity engine: Resources (assets the host registers, text files of the repo's resources/ folder, blank placeholders for missing art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Sprites in a placeholder sheet: more than the highest sprite index the game uses (49).</summary>
        const int PlaceholderSheetSize = 64;

        static readonly List<KeyValuePair<string, Object>> registered = new List<KeyValuePair<string, Object>>();
        static readonly Dictionary<(string, Type), Object> made = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Sprite[]> sheets = new Dictionary<string, Sprite[]>();
        static string folder;

        /// <summary>Where text assets are read from: default the resources/ folder of the repo (the nearest one above the current
        /// directory, the program's, or, for builds placed outside the repo by BUILD_ROOT, this source file's).</summary>
        public static string Folder
        {
            get => folder ??= FindFolder(Directory.GetCurrentDirectory()) ?? FindFolder(AppContext.BaseDirectory) ?? FindFolder(SourceDir())
                ?? Path.Combine(Directory.GetCurrentDirectory(), "resources");
        }

        static string SourceDir([CallerFilePath] string file = "") => Path.GetDirectoryName(file);

        static string FindFolder(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "resources"))) return Path.Combine(d.FullName, "resources");
            return null;
        }

        /// <summary>Host call: makes asset loadable under path (a prefab should first go through EngineHost.MakePrefab).</summary>
        public static void Register(string path, Object asset)
        {
            registered.RemoveAll(p => p.Key == path && p.Value.GetType() == asset.GetType());
            registered.Add(new KeyValuePair<string, Object>(path, asset));
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        /// <summary>What was registered under path, else the text file path.txt/.json/.bytes in Folder as a TextAsset,
        /// else a blank asset of the type asked for (GameObject: an empty prefab; Material, Sprite, ...; a missing text: null), one per path.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            for (int i = registered.Count - 1; i >= 0; i--)
                if (registered[i].Key == path && registered[i].Value != null && systemTypeInstance.IsInstanceOfType(registered[i].Value))
                    return registered[i].Value;
            if (made.TryGetValue((path, systemTypeInstance), out Object done) && done != null) return done;
            Object asset = null;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = new[] { ".txt", ".json", ".bytes" }.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
                if (file != null) asset = new TextAsset(File.ReadAllText(file));
            }
            if (asset == null && systemTypeInstance == typeof(GameObject)) asset = EngineHost.MakePrefab(new GameObject(name));
            else if (asset == null && typeof(Object).IsAssignableFrom(systemTypeInstance) && !typeof(Component).IsAssignableFrom(systemTypeInstance)
                     && !systemTypeInstance.IsAbstract && systemTypeInstance.GetConstructor(Type.EmptyTypes) != null && systemTypeInstance != typeof(Object))
                asset = (Object)Activator.CreateInstance(systemTypeInstance);
            if (asset == null) return null;
            asset.name = name;
            return made[(path, systemTypeInstance)] = asset;
        }

        /// <summary>The assets of type T registered under path (a sheet) or inside the folder path/, in the order registered;
        /// for sprites with none registered, a sheet of PlaceholderSheetSize blank sprites named path_0, path_1, ...</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T[] found = registered.Where(p => (p.Key == path || p.Key.StartsWith(path + "/")) && p.Value is T && p.Value != null)
                .Select(p => (T)p.Value).ToArray();
            if (found.Length > 0 || typeof(T) != typeof(Sprite)) return found;
            if (!sheets.TryGetValue(path, out Sprite[] sheet))
                sheets[path] = sheet = Enumerable.Range(0, PlaceholderSheetSize).Select(i => new Sprite { name = path + "_" + i }).ToArray();
            return (T[])(object)sheet;
        }
    }
}
