// Stand-in for the Unity engine (see README.md): animation, sound, cameras, lights, renderers and
// particles. Nothing is drawn or heard: each keeps the values the scripts give it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1f;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetTrigger(string name) { bools[name] = true; }
    }

    public class Animation : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        public AudioClip lastPlayed { get; private set; }
        /// <summary>
        /// With a clip, isPlaying stays true after Play because nothing here ends playback; in
        /// Unity it turns false once a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip != null; lastPlayed = clip; }
        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public float[] layerCullDistances = new float[32];
        public static Camera main
        {
            get { return Host.behaviours.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            float h = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
            float x = (position.x / Screen.width * 2f - 1f) * h * aspect, y = (position.y / Screen.height * 2f - 1f) * h;
            // The ray starts at the camera position here, while Unity's ScreenPointToRay starts it
            // on the near clip plane.
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Canvas : Behaviour { }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}
