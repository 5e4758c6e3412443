// Stand-in for the Unity engine (UnityEngine): the components that draw, sound and record. There is no
// renderer, speaker or screen recorder here; they keep what the scripts set, so that it can be read back.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color { get; set; }
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; }
        public int sortingOrder { get; set; }
    }

    public class TrailRenderer : Component
    {
        private Material _material;

        public Material material { get { return _material ?? (_material = new Material()); } }
    }

    public class ParticleSystem : Component
    {
        public Color startColor { get; set; }

        public void Play() { Debug.Log("ParticleSystem: " + name + " plays"); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public void Play() { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
        public Color color { get; set; }
    }

    public class Image : Component
    {
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.Apple.ReplayKit
{
    // The device's screen recorder, always available here.
    public static class ReplayKit
    {
        public static bool APIAvailable { get { return true; } }
        public static bool isRecording { get; internal set; }

        public static bool StartRecording(bool enableMicrophone)
        {
            Debug.Log("ReplayKit: recording the screen" + (enableMicrophone ? " and the microphone" : ""));
            isRecording = true;
            return true;
        }

        public static bool StopRecording()
        {
            Debug.Log("ReplayKit: recording stopped");
            isRecording = false;
            return true;
        }

        public static bool Preview()
        {
            Debug.Log("ReplayKit: showing the recording");
            return true;
        }
    }
}
