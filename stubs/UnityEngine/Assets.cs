// Stand-in for Unity's assets and rendering/audio components: textures and clips are plain named objects (the art
// is blank), renderers and particle systems keep the values set on them, an AudioSource plays a clip for its length.
namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class AudioClip : Object
    {
        // Seconds of game time that the clip plays.
        public float length;
    }

    public class AudioSource : Behaviour
    {
        float _endTime = -1f;

        public AudioClip clip { get; set; }

        public bool isPlaying { get { return _endTime >= 0f && (clip == null || Time.time <= _endTime); } }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            _endTime = Time.time + delay + (clip != null ? clip.length : 0f);
        }

        public void Stop() { _endTime = -1f; }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        readonly Vector3[] _positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { _positions[index] = position; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; }
        public bool enableEmission { get; set; }
        public float startSize { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; }
    }

    public class BoxCollider : Collider { }

    // The UI camera: a screen point (pixels from the bottom left) maps to the world with the screen's centre at the
    // origin, one pixel a unit.
    public class Camera : Behaviour
    {
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z); }
    }
}
