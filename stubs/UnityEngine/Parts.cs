// A stand-in for the Unity engine, not Unity's code: nothing is drawn or heard; parts keep state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color red => new Color { r = 1, a = 1 };
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first camera on any active object, ignoring tags and enabled; Unity's returns
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.objects.Where(o => o.Active).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c);
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class SpriteRenderer : Behaviour
    {
        public bool flipX;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // No sound device: a source keeps the clips it played.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public static Button selected;

        /// <summary>
        /// Only records the button in a static field; Unity's Select makes it the EventSystem's
        /// selected object.
        /// </summary>
        public void Select()
        {
            selected = this;
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext
        {
        }

        internal readonly string path;

        public InputAction(string name, string binding)
        {
            path = binding;
        }

        public event Action<CallbackContext> performed, canceled;

        public T ReadValue<T>() => (T)(object)(InputSystem.values.TryGetValue(path, out float value) ? value : 0);

        public void Enable()
        {
            InputSystem.enabled.Add(this);
        }

        public void Disable()
        {
            InputSystem.enabled.Remove(this);
        }

        internal void Raise(float value)
        {
            (value != 0 ? performed : canceled)?.Invoke(default);
        }
    }

    // The host's device: a value per control path, told to the enabled actions bound to it.
    public static class InputSystem
    {
        internal static readonly HashSet<InputAction> enabled = new HashSet<InputAction>();
        internal static readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public static void Set(string controlPath, float value)
        {
            values[controlPath] = value;
            foreach (InputAction action in enabled.Where(a => a.path == controlPath).ToList())
            {
                action.Raise(value);
            }
        }

        internal static void Reset()
        {
            enabled.Clear();
            values.Clear();
        }
    }
}
