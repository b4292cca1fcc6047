// Stand-in for the Unity engine's screen, camera, rendering, sound and storage, which are not
// rebuilt here: there is no display or sound device, so these only keep their state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 here, unlike Unity, which reports the real screen size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    /// <summary>
    /// An orthographic camera showing orthographicSize world units above and below its position.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            // Takes the first Camera on an active object, with no check of the MainCamera tag or
            // of enabled, both of which Unity's Camera.main makes.
            get { return FindObjectsOfType<Camera>().FirstOrDefault(); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(transform.position.x + (point.x / Screen.width * 2f - 1f) * halfWidth,
                transform.position.y + (point.y / Screen.height * 2f - 1f) * orthographicSize, point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(((point.x - transform.position.x) / halfWidth + 1f) / 2f * Screen.width,
                ((point.y - transform.position.y) / orthographicSize + 1f) / 2f * Screen.height, point.z);
        }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
        public string sortingLayerName;
        public int sortingOrder;
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color;
    }

    public class ParticleSystem : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        /// <summary>
        /// Empty, so no sound plays, unlike Unity.
        /// </summary>
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    /// <summary>
    /// Kept for the run only.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }

    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            if (quitting != null)
                quitting();
        }
    }
}
