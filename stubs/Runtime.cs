// Stand-in for the Unity engine's runtime services: logging, application, saved preferences, input,
// time, maths and value types, camera, audio (plays nothing), art placeholders, physics raycasts
// against box colliders, and the attributes the scripts use. Own code written from the scripts' calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Emit(message?.ToString(), LogType.Log);
        }

        public static void LogException(Exception exception)
        {
            Emit(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace);
        }

        internal static void Emit(string message, LogType type, string stackTrace = "")
        {
            Console.WriteLine(type == LogType.Log ? message : $"[{type}] {message}");
            Application.RaiseLogMessage(message, stackTrace ?? "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The build's version, from the Version property of the build.
        /// </summary>
        public static string version => typeof(Application).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        /// <summary>
        /// Only sets EngineLoop.QuitRequested here, unlike Unity, which shuts the player down.
        /// </summary>
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        /// <summary>
        /// No browser here: the address is printed.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: " + url);
        }
    }

    /// <summary>
    /// Strings kept in a small JSON file beside the program, so they survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string FilePath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }

        public static string GetString(string key, string defaultValue)
        {
            return Load().TryGetValue(key, out string value) ? value : defaultValue;
        }

        /// <summary>
        /// Each call rereads and rewrites the whole file, unlike Unity, which keeps values in
        /// memory until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Dictionary<string, string> values = Load();
            values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>
    /// Only None and Return exist here, with Unity's numbers; Unity's enum names every key.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Return = 13
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// True from a key press until the end of the next frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        /// <summary>
        /// Stand-in only: presses a key, as a player would.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;

        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Round(float value)
        {
            return (float)Math.Round(value);
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// From minInclusive up to, not including, maxExclusive.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return generator.Next(minInclusive, maxExclusive);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Read-only here, unlike Unity's Rect, whose position and size can be set.
        /// </summary>
        public float x { get; }
        public float y { get; }
        public float width { get; }
        public float height { get; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color green => new Color(0, 1, 0);
        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);

        /// <summary>
        /// Trailing zeros are dropped, so white prints as RGBA(1, 1, 1, 1), where Unity prints
        /// three decimals: RGBA(1.000, 1.000, 1.000, 1.000).
        /// </summary>
        public override string ToString()
        {
            return $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>
    /// The text is discarded, unlike Unity, which keeps it in a tooltip field.
    /// </summary>
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    /// <summary>
    /// min and max are discarded, unlike Unity, which keeps them in fields of those names.
    /// </summary>
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The stand-in has no time scale, so real time runs with game time.
    /// </summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        /// <summary>
        /// Derives from WaitForSeconds here, so a check for WaitForSeconds also matches it; in
        /// Unity it is a CustomYieldInstruction instead.
        /// </summary>
        public WaitForSecondsRealtime(float time) : base(time)
        {
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active camera tagged MainCamera, or null.
        /// </summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public class AudioClip : Object
    {
    }

    public class Texture : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// No sound device here: plays nothing.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// An axis-aligned box of the given size around the transform's position plus center.
    /// </summary>
    public class BoxCollider : Collider
    {
        [field: SerializeField]
        public Vector3 center { get; set; }
        [field: SerializeField]
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct LayerMask
    {
        private static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default";
        }

        /// <summary>
        /// Stand-in only: names a layer, as the project's tag and layer settings do.
        /// </summary>
        public static void SetLayerName(int layer, string layerName)
        {
            layerNames[layer] = layerName;
        }

        public static int GetMask(params string[] names)
        {
            return names.Select(n => Array.IndexOf(layerNames, n)).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | (1 << i));
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box collider on an active object of a masked layer that the ray enters within
        /// maxDistance; a box the ray starts inside is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float length = Vector3.Distance(direction, default);
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x / length, direction.y / length, direction.z / length };
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                // Only the position is used, so the box neither rotates nor scales with its
                // transform, as a Unity collider would.
                Vector3 c = box.transform.position;
                float[] min = { c.x + box.center.x - box.size.x / 2, c.y + box.center.y - box.size.y / 2, c.z + box.center.z - box.size.z / 2 };
                float[] max = { min[0] + box.size.x, min[1] + box.size.y, min[2] + box.size.z };
                float near = float.NegativeInfinity;
                float far = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (d[axis] == 0)
                    {
                        if (o[axis] < min[axis] || o[axis] > max[axis])
                        {
                            far = float.NegativeInfinity;
                        }

                        continue;
                    }

                    float t1 = (min[axis] - o[axis]) / d[axis];
                    float t2 = (max[axis] - o[axis]) / d[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }

                if (near >= 0 && near <= far && near <= maxDistance && (hitInfo.collider == null || near < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = box, distance = near };
                }
            }

            return hitInfo.collider != null;
        }
    }
}
