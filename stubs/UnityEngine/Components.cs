// Stand-in for the Unity engine (UnityEngine): renderers, cameras, animators, audio, shaders and
// resources. Nothing is drawn or heard; the state the scripts read back is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }

        /// <summary>
        /// The pixel is kept nowhere in this stub, unlike Unity, which writes it into the texture.
        /// </summary>
        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }
    }

    public class RenderTexture : Texture
    {
    }

    public class Material : Object
    {
        public void SetFloat(string propertyName, float value)
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public Material material;
    }

    public class Light : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Any active, undestroyed camera is returned, even a disabled one or one without the
            // MainCamera tag, unlike Unity, which returns the first enabled camera tagged
            // MainCamera.
            get { return Loop.all.Find(c => c is Camera && !c.destroyed && c.gameObject.activeInHierarchy) as Camera; }
        }

        // The stand-in's screen and world share one space
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        /// <summary>Length in seconds of the clip the scene gives, and the clip itself: it is
        /// called with the state's time while the animator is enabled.</summary>
        public float length = 1;
        public Action<float> clip;
        public string state;
        float stateTime;

        public void Play(string stateName)
        {
            if (stateName == state) return;
            state = stateName;
            stateTime = 0;
        }

        public void StopPlayback()
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = stateTime / length };
        }

        public bool IsInTransition(int layerIndex)
        {
            // Always false here, while Unity reports true during a transition between states.
            return false;
        }

        internal override void OnEnabled()
        {
            stateTime = 0;
        }

        internal void Tick(float deltaTime)
        {
            stateTime += deltaTime;
            if (clip != null) clip(stateTime);
        }
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float remaining;

        public bool isPlaying { get { return remaining > 0 && enabled && gameObject.activeInHierarchy; } }

        public void Play()
        {
            if (enabled) remaining = clip ? clip.length : 0;
        }

        public void Stop()
        {
            remaining = 0;
        }

        internal void Tick(float unscaledDeltaTime)
        {
            remaining -= unscaledDeltaTime;
        }
    }

    public static class Shader
    {
        internal static Dictionary<string, object> globals = new Dictionary<string, object>();

        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static float GetGlobalFloat(string name) { object v; return globals.TryGetValue(name, out v) && v is float ? (float)v : 0; }
        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Nothing is copied into dest here, unlike Unity, which renders source through the
        /// material into it.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which gives the size of the actual window.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();

        /// <summary>The host registers the placeholder assets of a path.</summary>
        public static void Register(string path, params Object[] loaded)
        {
            assets[path] = loaded;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] found;
            if (!assets.TryGetValue(path, out found)) return new T[0];
            return Array.ConvertAll(Array.FindAll(found, o => o is T), o => (T)o);
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

// Namespaces the scripts import and use nothing of
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
    }
}

namespace UnityEngine.Rendering
{
    public class CommandBuffer
    {
    }
}
