// A plain stand-in for the Unity engine, written from the calls of the game's scripts: values, maths,
// randomness, JSON, and the components that only hold what would be drawn or heard.
using System;
using System.Globalization;
using System.Text.Json;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
        public static Vector3 operator *(float f, Vector3 v) => v * f;
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", x, y);
    }

    public struct Quaternion {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    }

    public static class Mathf {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
    }

    public static class Random {
        static System.Random random = new System.Random();

        /// <summary>The upper bound is left out; an empty range gives its lower bound.</summary>
        public static int Range(int min, int max) => random.Next(min, Math.Max(min, max));

        public static float value => (float) random.NextDouble();

        public static Vector3 onUnitSphere {
            get {
                Vector3 v;
                float length;
                do {
                    v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
                    length = MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
                } while (length > 1 || length < 1e-3f);
                return v * (1 / length);
            }
        }
    }

    /// <summary>Public fields through System.Text.Json; malformed text throws ArgumentException.</summary>
    public static class JsonUtility {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object o) => JsonSerializer.Serialize(o, o.GetType(), options);

        public static T FromJson<T>(string json) {
            try {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e) {
                throw new ArgumentException(e.Message, e);
            }
        }
    }

    /// <summary>A blank placeholder.</summary>
    public class Sprite : Object { }

    /// <summary>A named blank placeholder.</summary>
    public class AudioClip : Object {
        public AudioClip(string name) => this.name = name;
    }

    public class SpriteRenderer : Component {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    /// <summary>Keeps the colour it is given, for the host to show.</summary>
    public class CanvasRenderer : Component {
        public Color color = new Color(1, 1, 1);
        public void SetColor(Color c) => color = c;
    }

    public class Camera : Component {
        public float orthographicSize = 5;
        public float aspect = 16f / 9;
    }

    /// <summary>Play prints a line naming its clip.</summary>
    public class AudioSource : Component {
        public AudioClip clip;
        public bool loop, bypassEffects;
        public float volume = 1;
        public void Play() => Console.WriteLine("Sound: " + clip?.name);
    }

    public static class AudioListener {
        public static float volume = 1;
    }
}

namespace UnityEngine.UI {
    /// <summary>Keeps the alpha it fades to, for the host to show.</summary>
    public class Text : Component {
        public string text = "";
        public float alpha = 1;
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => this.alpha = alpha;
    }

    public class Image : Component {
        public Sprite sprite;
    }
}
