// Stand-in for Unity's assets and audio: Resources reads text assets from the game's Resources folder and gives blank
// placeholders for art and sound; AudioSource, AudioListener and ParticleSystem hold their values (no audio device).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".json", ".txt", ".csv" };

        public static Object Load(string path) { return Load(path, typeof(TextAsset)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string extension in s_TextExtensions)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
                return null;
            }
            if (type == typeof(Texture) || type == typeof(Texture2D) || type == typeof(Sprite) || type == typeof(AudioClip))
            {
                // Loading art or sound never fails here: any path gives a blank object, where
                // Unity returns null for a missing asset.
                var placeholder = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
                placeholder.name = Path.GetFileName(path);
                return placeholder;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Every name gives null in this stub, unlike a loaded bundle, which returns its assets.
        /// </summary>
        public Object LoadAsset(string name) { return null; }
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
    }

    public class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public bool ignoreListenerVolume;
        public AudioRolloffMode rolloffMode;

        /// <summary>
        /// Unlike Unity, this reports playing only for a looping clip, so a source that is not
        /// looping reads as finished as soon as Play is called.
        /// </summary>
        public bool isPlaying { get { return m_Playing && loop && clip != null; } }

        public void Play() { m_Playing = true; }

        public void Stop() { m_Playing = false; }

        public void PlayOneShot(AudioClip clip) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }
}
