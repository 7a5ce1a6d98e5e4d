/*
 * Stand-in for the Unity engine's built-in components: UI, audio, animation and rendering. They
 * keep their state and nothing is drawn or played; text put on the screen is printed as a line
 * "[screen] <object>: <text>".
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Screen
    {
        internal static void Show(Component c, string text) { if (!c.gameObject.IsPrefab) System.Console.WriteLine("[screen] " + c.name + ": " + text); }
    }

    public class TextMesh : Component
    {
        string _text;
        public string text { get { return _text; } set { if (value != _text) Screen.Show(this, value); _text = value; } }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public string trigger { get; private set; }
        public string state { get; private set; }
        public void SetTrigger(string name) { trigger = name; }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public string name;
        public float speed = 1;
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        public void AddClip(AnimationClip clip, string newName) { states.Add(new AnimationState { name = newName }); }
        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }

    public enum TextureFormat { RGBA32, DXT1 }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        byte[] data = new byte[0];
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { }
        public bool LoadImage(byte[] bytes) { data = bytes; return true; }
        public byte[] GetRawTextureData() { return data; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
        public Material(string name) { this.name = name; }
    }

    /// <summary>As in the engine, reading material or materials gives this renderer its own copies.</summary>
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled = true;

        internal override void Fresh() { instanced = false; }

        public Material[] materials
        {
            get
            {
                if (!instanced) shared = shared.Select(m => new Material(m)).ToArray();
                instanced = true;
                return shared.ToArray();
            }
            set { shared = value.ToArray(); instanced = true; }
        }

        public Material material
        {
            get { return materials.FirstOrDefault(); }
            set { materials = new[] { value }.Concat(shared.Skip(1)).ToArray(); }
        }

        public Material[] sharedMaterials { get { return shared.ToArray(); } set { shared = value.ToArray(); instanced = false; } }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }
}

namespace UnityEngine.UI
{
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class Text : Behaviour
    {
        string _text = "";
        RectTransform _rect;
        public string text { get { return _text; } set { if (value != _text) Screen.Show(this, value); _text = value; } }
        public RectTransform rectTransform { get { return _rect ?? (_rect = new RectTransform { gameObject = gameObject }); } }
    }

    public class InputField : Behaviour
    {
        string _text = "";
        public Text textComponent;
        public string text { get { return _text; } set { _text = value ?? ""; if (textComponent != null) textComponent.text = _text; } }
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Dropdown : Behaviour
    {
        public int value;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}
