// Stand-in for Unity's value types, textures, sprites, renderers, animators, the phone's camera
// (WebCamTexture, which plays the picture named by the OPTIKUS_CAMERA setting) and audio. Textures keep
// their pixels bottom row first, as Unity does, and encode them through OpenCvSharp.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using OpenCvSharp;

namespace UnityEngine
{
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class ColorUtility
    {
        /// <summary>Reads "#RRGGBB" or "#RRGGBBAA".</summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = new Color();
            string hex = htmlString.TrimStart('#');
            // Only six or eight hex digits are read; Unity also takes three- and four-digit forms
            // and color names such as red.
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out uint v))
                return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color((v >> 24) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
            return true;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum TextureFormat { RGBA32 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        internal Color32[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public void Apply() { }
        public byte[] EncodeToPNG() => Encode(".png");
        public byte[] EncodeToJPG(int quality) => Encode(".jpg", (int)ImwriteFlags.JpegQuality, quality);

        byte[] Encode(string ext, params int[] prms)
        {
            using Mat rgba = ToMat(pixels, width, height);
            using Mat bgra = new Mat();
            Cv2.CvtColor(rgba, bgra, ColorConversionCodes.RGBA2BGRA);
            Cv2.ImEncode(ext, bgra, out byte[] bytes, prms);
            return bytes;
        }

        /// <summary>An RGBA Mat, top row first, of bottom-row-first pixels.</summary>
        internal static Mat ToMat(Color32[] px, int w, int h)
        {
            Mat m = new Mat(h, w, MatType.CV_8UC4);
            byte[] bytes = MemoryMarshal.AsBytes(px.AsSpan()).ToArray();
            Marshal.Copy(bytes, 0, m.Data, bytes.Length);
            Cv2.Flip(m, m, FlipMode.X);
            return m;
        }

        /// <summary>Bottom-row-first pixels of an RGBA Mat.</summary>
        internal static Color32[] FromMat(Mat m)
        {
            using Mat flipped = new Mat();
            Cv2.Flip(m, flipped, FlipMode.X);
            byte[] bytes = new byte[m.Rows * m.Cols * 4];
            Marshal.Copy(flipped.Data, bytes, 0, bytes.Length);
            return MemoryMarshal.Cast<byte, Color32>(bytes).ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// Rect and pivot are dropped, so the sprite stands for the whole texture; Unity's sprite
        /// shows only the given rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Animator : Component
    {
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        /// <summary>
        /// Uses string.GetHashCode, which .NET randomizes per process, so ids hold only within one
        /// run; Unity gives the same hash in every run.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
        public void SetBool(int id, bool value) => bools[id] = value;
        public bool GetBool(int id) => bools.TryGetValue(id, out bool v) && v;
    }

    public struct WebCamDevice
    {
        public string name;
        public bool isFrontFacing;
    }

    /// <summary>The phone's back camera, showing the picture named by Engine.CameraPicture on every frame.</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera", isFrontFacing = false } };
        public float requestedFPS = 30;
        public int videoRotationAngle;
        public bool videoVerticallyMirrored;
        public bool isPlaying { get; private set; }
        Color32[] picture;

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
        {
            name = deviceName;
            width = requestedWidth;
            height = requestedHeight;
            Engine.cameras.Add(this);
        }

        /// <summary>
        /// True on every frame while playing, since the picture never changes; Unity's is true only
        /// on frames that brought a new camera image.
        /// </summary>
        public bool didUpdateThisFrame => isPlaying;

        public void Play()
        {
            using Mat rgba = new Mat();
            using (Mat bgr = Cv2.ImRead(Engine.CameraPicture ?? "", ImreadModes.Color))
            {
                if (bgr.Empty()) throw new UnityException("No camera picture: " + Engine.CameraPicture);
                Cv2.CvtColor(bgr, rgba, ColorConversionCodes.BGR2RGBA);
            }
            width = rgba.Cols;
            height = rgba.Rows;
            picture = Texture2D.FromMat(rgba);
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;
        public Color32[] GetPixels32() => (Color32[])picture.Clone();
    }

    public class AudioClip : Object
    {
        public float length;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play()
        {
            // No sound is made: the clip's name is only recorded and logged.
            Engine.Played.Add(clip.name);
            Engine.Log("Play: " + clip.name);
        }
    }
}
