// Stand-in for the Unity engine (not Unity's code): the audio, animation, rendering, UI and event
// system components that the game's scripts use. Nothing is drawn or heard: a one-shot sound
// prints its name, and the host's "show" command reads the rest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip; }
        public void PlayOneShot(AudioClip clip) { Debug.Log("sound " + (clip ? clip.name : "none") + " at volume " + volume.ToString("0.##")); }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        public void SetTrigger(string name) { }
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class Canvas : Behaviour { }

    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue, maxValue = 1;
        /// <summary>What the scene wires to the slider's change event.</summary>
        public Action onValueChanged;
        public float value { get { return current; } set { current = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public Vector2 velocity;

        // (0, 1) is the content's top left; no viewport, so the whole content size scrolls.
        public Vector2 normalizedPosition
        {
            get { return new Vector2(-content.localPosition.x / content.rect.width, 1 - content.localPosition.y / content.rect.height); }
            set { content.localPosition = new Vector3(-value.x * content.rect.width, (1 - value.y) * content.rect.height); }
        }
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize, spacing;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
