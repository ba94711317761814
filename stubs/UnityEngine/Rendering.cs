// Stand-in for Unity's rendering, audio and asset types. Nothing is drawn or heard: each call keeps
// its state (colours, sprites, materials, pixels, clips played) where scripts and tests can read it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        Material shared;
        bool instanced;

        // Without art a renderer has a plain material (white, default shader).
        public Material sharedMaterial
        {
            get => shared ??= new Material(Shader.Find("Default"));
            set { shared = value; instanced = false; }
        }
        // First access gives this renderer its own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (!instanced) { shared = new Material(sharedMaterial); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        // Local box of the drawn thing: a unit quad in x/y when there is no art.
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, new Vector3(1, 1, 0));
        public Bounds bounds => Physics.WorldAABB(transform, LocalBox);
    }

    public class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        internal override Bounds LocalBox => sprite != null ? sprite.bounds : base.LocalBox;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public Color startColor { get; private set; } = Color.white;
        public Color endColor { get; private set; } = Color.white;
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public sealed class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name;
        }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture2D mainTexture { get; set; }
    }

    // Pixels are stored (left to right, bottom to top). A new texture is white; coordinates outside
    // the texture wrap around (Unity's default Repeat wrap mode).
    public sealed class Texture2D : Object
    {
        Color[] pixels;
        public Texture2D(int width, int height)
        {
            this.width = width; this.height = height;
            pixels = new Color[width * height];
            Array.Fill(pixels, Color.white);
        }
        public int width { get; }
        public int height { get; }
        int Index(int x, int y) => ((y % height + height) % height) * width + (x % width + width) % width;
        public Color GetPixel(int x, int y) => pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) => pixels[Index(x, y)] = color;
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) => Array.Copy(colors, pixels, pixels.Length);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector2 pivot { get; private set; }   // in pixels from the rect's corner, as in Unity
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width, rect.height, 0) / pixelsPerUnit;
                Vector3 center = new Vector3(rect.width / 2 - pivot.x, rect.height / 2 - pivot.y, 0) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        readonly List<(string characters, int size, FontStyle style)> requests = new List<(string, int, FontStyle)>();
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) => requests.Add((characters, size, style));
        // Stand-in only (not Unity API): the RequestCharactersInTexture calls, in order.
        public IReadOnlyList<(string characters, int size, FontStyle style)> requestedCharacters => requests;
    }

    public sealed class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
    }

    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        readonly List<AudioClip> oneShots = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
        // Stand-in only (not Unity API): the clips given to PlayOneShot, in order.
        public IReadOnlyList<AudioClip> playedOneShots => oneShots;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    // OnGUI runs once a frame here, as Unity's repaint pass.
    public enum EventType { Repaint }
    public sealed class Event
    {
        public static Event current { get; } = new Event();
        public EventType type => EventType.Repaint;
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        public static void DrawTexture(Rect position, Texture2D image) { }
    }

    public sealed class AssetBundle : Object
    {
        public Object[] LoadAll() => new Object[0];
    }

    // Only local files: a URL "file://<path>" or a plain path. Done at once; a missing file sets error.
    public class WWW : IDisposable
    {
        public void Dispose() { }
        public bool isDone => true;
        public string error { get; private set; }
        public AssetBundle assetBundle { get; private set; }
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            var w = new WWW();
            if (File.Exists(path)) w.assetBundle = new AssetBundle { name = Path.GetFileName(path) };
            else w.error = "Couldn't open file " + path;
            return w;
        }
    }
}
