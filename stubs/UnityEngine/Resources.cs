// Part of the stand-in for the Unity engine (not Unity itself): Resources and the asset types it loads,
// written from the calls the game scripts make. Assets come from <dataPath>/Resources: a Texture2D from
// a .png (size from the header), an AudioClip from a .wav (length from the header). No pixels or samples.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        private static string Root => Path.Combine(Application.dataPath, "Resources");

        // path is relative to Resources, without extension; null when missing.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Root, path.TrimEnd('/') + Extension(typeof(T)));
            return File.Exists(file) ? (T)LoadFile(file) : null;
        }

        // Every asset of the type in the folder and its subfolders, by path; an empty array when there is none.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path.TrimEnd('/'));
            string ext = Extension(typeof(T));
            if (!Directory.Exists(dir))
            {
                T single = Load<T>(path);
                return single != null ? new[] { single } : new T[0];
            }
            return Directory.GetFiles(dir, "*" + ext, SearchOption.AllDirectories)
                .Where(f => string.Equals(Path.GetExtension(f), ext, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)LoadFile(f)).ToArray();
        }

        private static string Extension(Type t)
        {
            if (typeof(Texture2D).IsAssignableFrom(t)) return ".png";
            if (typeof(AudioClip).IsAssignableFrom(t)) return ".wav";
            throw new NotSupportedException("Resources: no loader for " + t.Name);
        }

        // The same object for the same file, as Unity returns.
        private static Object LoadFile(string file)
        {
            if (cache.TryGetValue(file, out Object cached)) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            byte[] bytes = File.ReadAllBytes(file);
            Object asset = file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase)
                ? new AudioClip { name = name, length = WavLength(bytes) }
                : new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20)) { name = name };
            return cache[file] = asset;
        }

        // PNG: 8-byte signature, then the IHDR chunk whose data starts with width and height.
        private static int BigEndian(byte[] b, int at) =>
            b.Length < at + 4 ? 0 : (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];

        // WAV: RIFF chunks; length = size of the "data" chunk / byte rate of the "fmt " chunk.
        private static float WavLength(byte[] b)
        {
            int byteRate = 0, dataSize = 0;
            for (int at = 12; at + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, at, 4);
                int size = BitConverter.ToInt32(b, at + 4);
                if (id == "fmt " && at + 16 <= b.Length) byteRate = BitConverter.ToInt32(b, at + 16);
                if (id == "data") { dataSize = Math.Min(size, b.Length - at - 8); break; }
                at += 8 + size + (size & 1);
            }
            return byteRate > 0 ? (float)dataSize / byteRate : 0f;
        }

        internal static void Reset() { cache.Clear(); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }           // in pixels, from the rect's bottom-left, as Unity's
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite
            {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
            };
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }
}
