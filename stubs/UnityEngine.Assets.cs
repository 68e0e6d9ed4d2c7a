// Stand-in for Unity's assets and built-in components (UnityEngine): Resources.Load from the
// Resources/ folder beside the build output, and the components the scripts get. Nothing is drawn,
// played or simulated; each keeps what it was told.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        /// <summary>Null when the file is missing, as in Unity.</summary>
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (!s_loaded.TryGetValue(typeof(T).Name + path, out asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string name = Path.GetFileName(path);
                if (typeof(T) == typeof(GameObject) && File.Exists(file + ".prefab"))
                    asset = new GameObject(name, File.ReadAllLines(file + ".prefab"));
                else if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
                    asset = new Sprite { name = name };
                else if (typeof(T) == typeof(Texture2D) && File.Exists(file + ".png"))
                    asset = new Texture2D(1, 1) { name = name };
                else if (typeof(T) == typeof(AudioClip) && File.Exists(file + ".wav"))
                    asset = new AudioClip { name = name };
                else if (typeof(T) == typeof(TextAsset) && File.Exists(file + ".txt"))
                    asset = new TextAsset(File.ReadAllText(file + ".txt")) { name = name };
                s_loaded[typeof(T).Name + path] = asset;
            }
            return asset as T;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>The renderer is not rebuilt: a capture is a blank texture.</summary>
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(1, 1) { name = "Screenshot" }; }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    /// <summary>Keeps the state last played.</summary>
    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) { state = stateName; }
        /// <summary>
        /// Layer and normalizedTime are ignored here, so the state is only recorded; Unity would
        /// start it at that normalised time on that layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
    }

    public class ParticleSystem : Component { }

    public class SpriteRenderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }
}
