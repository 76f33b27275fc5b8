// Stand-in for Unity's UnityEvents, scene management and uGUI components. Own code written from the
// scripts' calls: the components hold state (texts, colours, interactable flags) and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();

        /// <summary>
        /// A copy whose listeners on objects of an instantiated tree point at their copies.
        /// </summary>
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = listeners.Select(d => d.Target is Object target && map.TryGetValue(target, out Object copied)
                ? Delegate.CreateDelegate(d.GetType(), copied, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex => EngineLoop.activeScene;

        /// <summary>
        /// Every root object, those kept by DontDestroyOnLoad included.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return EngineLoop.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Stand-in only: the code that builds each scene, in build order (what the scene files hold).
        /// </summary>
        public static readonly List<Action> buildOrder = new List<Action>();

        public static Scene GetActiveScene()
        {
            return new Scene();
        }

        /// <summary>
        /// Loads at the start of the next frame: roots not kept by DontDestroyOnLoad are dropped, the scene
        /// is built inactive, then woken.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineLoop.pendingScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// Nothing of this namespace is called; one type makes the namespace exist for its using.
    /// </summary>
    internal static class RenderingStandIn
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        [field: SerializeField]
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        [field: SerializeField]
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
    }

    public class RawImage : Graphic
    {
        [field: SerializeField]
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        [field: SerializeField]
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [field: SerializeField]
        public UnityEvent onClick { get; private set; } = new UnityEvent();
    }

    public class ScrollRect : MonoBehaviour
    {
        [field: SerializeField]
        public Vector2 normalizedPosition { get; set; } = new Vector2(0, 1);
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class TMP_Text : Graphic
    {
        [field: SerializeField]
        public string text { get; set; } = "";
    }

    public class TMP_InputField : Selectable
    {
        [field: SerializeField]
        public string text { get; set; } = "";

        [field: SerializeField]
        public UnityEvent<string> onEndEdit { get; private set; } = new UnityEvent<string>();

        /// <summary>
        /// Gives the field keyboard focus; nothing to show here.
        /// </summary>
        public void ActivateInputField()
        {
        }
    }
}
