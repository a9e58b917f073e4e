// Stand-in for UnityEngine's Resources and its assets: TextAsset, Texture, Texture2D and AudioClip.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        // A registered prefab, else a TextAsset read from ResourcesRoot/path(.json|.txt|.bytes), else a
        // blank placeholder named after the path: an AudioClip under a sound folder, a Texture2D otherwise.
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (type.IsAssignableFrom(typeof(GameObject)) && EngineLoop.Prefab(path) is GameObject prefab) return prefab;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = new[] { ".json", ".txt", ".bytes" }.Select(e => Path.Combine(EngineLoop.ResourcesRoot, path + e)).FirstOrDefault(File.Exists);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            // Unity's Resources.Load returns null when no asset exists at the path; here an
            // untyped or asset-typed request that finds nothing still gets a new empty object with
            // width and height of 0.
            if (type == typeof(Object))
            {
                bool sound = path.Split('/').Any(s => s.IndexOf("sound", StringComparison.OrdinalIgnoreCase) >= 0 || s == "BGM");
                type = sound ? typeof(AudioClip) : typeof(Texture2D);
            }
            if (type == typeof(GameObject) || type == typeof(TextAsset) || type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = path;
            return blank;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture { }

    public sealed class AudioClip : Object { }
}
