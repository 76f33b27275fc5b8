// Stand-in for the Unity engine's scene graph (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform). Own code written from what the game's scripts call; it renders nothing. Every transform
// is a RectTransform, positions are world positions, and a field is copied by Instantiate when it is
// public or marked [SerializeField], as Unity serializes it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Copies the whole tree of a GameObject (or of a component's GameObject), points references
        /// inside it at the copy, and wakes the copy at once when it is active.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = Clone(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList())
            {
                CopySerializedFields(pair.Key, pair.Value, map);
            }

            if (copy.activeInHierarchy)
            {
                EngineLoop.ActivationChanged(copy, true);
            }

            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.Reparent(parent);
            }

            foreach (Component component in source.components.Skip(1))
            {
                map[component] = copy.Attach(component.GetType());
            }

            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, copy.transform, map);
            }

            return copy;
        }

        private static void CopySerializedFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                    {
                        field.SetValue(target, Remap(field.GetValue(source), map));
                    }
                }
            }
        }

        internal static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object reference:
                    return map.TryGetValue(reference, out Object copy) ? copy : reference;
                case Events.UnityEventBase unityEvent:
                    return unityEvent.Copy(map);
                case Array array:
                    var copiedArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                    {
                        copiedArray.SetValue(Remap(array.GetValue(i), map), i);
                    }

                    return copiedArray;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Takes effect at the end of the frame, as in Unity.
        /// </summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Components of type T on active GameObjects, in scene order.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.ActiveObjects().SelectMany(gameObject => gameObject.components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        internal bool destroyed;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Attach(typeof(RectTransform));
            EngineLoop.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Gives OnEnable (and Awake the first time) or OnDisable to the tree when its active state
        /// in the hierarchy changes.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (activeInHierarchy != wasActive)
            {
                EngineLoop.ActivationChanged(this, activeInHierarchy);
            }
        }

        internal void SetActiveSilently(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(typeof(T));
            if (activeInHierarchy)
            {
                EngineLoop.Wake(component);
            }

            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform current = transform; current != null; current = current.parent)
            {
                if (current.gameObject.TryGetComponent(out T component))
                {
                    return component;
                }
            }

            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            return gameObject.TryGetComponent(out component);
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool isEnabled = true;
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                if (gameObject.activeInHierarchy && awoken && enableCalled != value)
                {
                    enableCalled = value;
                    EngineLoop.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.StartCoroutine(this, routine, null, false);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)EngineLoop.FindMethod(GetType(), methodName).Invoke(this, null);
            return EngineLoop.StartCoroutine(this, routine, methodName, false);
        }

        /// <summary>
        /// Stops the coroutines that were started by this method name.
        /// </summary>
        public void StopCoroutine(string methodName)
        {
            EngineLoop.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName);
        }

        /// <summary>
        /// Calls the method after the delay; deactivating the object does not cancel it.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            EngineLoop.StartCoroutine(this, InvokeAfter(methodName, time), methodName, true);
        }

        private IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            EngineLoop.Call(this, methodName);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        [field: SerializeField]
        public Vector3 position { get; set; }
        [field: SerializeField]
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Positions are world positions in this stand-in, so both forms keep them.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool wasActive = gameObject.activeInHierarchy;
            Reparent(newParent);
            if (gameObject.activeInHierarchy != wasActive)
            {
                EngineLoop.ActivationChanged(gameObject, !wasActive);
            }
        }

        internal void Reparent(Transform newParent)
        {
            if (parent == null)
            {
                EngineLoop.roots.Remove(gameObject);
            }
            else
            {
                parent.children.Remove(this);
            }

            parent = newParent;
            if (parent == null)
            {
                EngineLoop.roots.Add(gameObject);
            }
            else
            {
                parent.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        [SerializeField]
        private Vector2 size;

        public Rect rect => new Rect(-size.x / 2, -size.y / 2, size.x, size.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            this.size = axis == Axis.Horizontal ? new Vector2(size, this.size.y) : new Vector2(this.size.x, size);
        }
    }
}
