// Stand-in for Unity's built-in components and assets: renderers, materials, sprites, TextMesh,
// Animator, colliders, Camera, Canvas and audio. Headless: they keep what they are given.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>An asset: a blank placeholder, since the art is not here.</summary>
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out var v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;
        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material
        {
            get { return _material ?? (_material = new Material { name = name + " (Instance)" }); }
            set { _material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class Animator : Behaviour
    {
        /// <summary>The states played, in order (a state's hash or name as given).</summary>
        public readonly List<object> Played = new List<object>();

        public float speed { get; set; } = 1f;

        public void Play(int stateNameHash) { Played.Add(stateNameHash); }
        public void Play(string stateName) { Played.Add(stateName); }
    }

    public class Collider : Behaviour { }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
    }

    /// <summary>An orthographic camera looking down -z at its position.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first camera of the loaded objects, or null.</summary>
        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        /// <summary>Pixels from the lower left corner of the screen; z is the distance from the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            float pixelsPerUnit = Screen.height / (2f * orthographicSize);
            return new Vector3((position.x - c.x) * pixelsPerUnit + Screen.width / 2f,
                               (position.y - c.y) * pixelsPerUnit + Screen.height / 2f, position.z - c.z);
        }
    }

    public class Canvas : Behaviour { }

    /// <summary>Plays nothing aloud; keeps its clip and state.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>The clips played with PlayOneShot, in order.</summary>
        public readonly List<AudioClip> OneShots = new List<AudioClip>();

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { if (clip != null) OneShots.Add(clip); }
    }
}
