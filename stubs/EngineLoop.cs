// Stand-in for the Unity engine's player loop: the lifecycle callbacks, coroutines, deferred
// destruction and scene loading. Own code; RunFrame, PressKey (on Input) and Reset are the
// stand-in's own handles for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool survivesDeactivation;
        internal float resumeAt;
        internal int yieldFrame;
    }

    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int activeScene = -1;
        internal static int? pendingScene;
        private static bool loading;
        internal static int frameCount;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Set by Application.Quit; the example stops its loop on it.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Runs one frame: a requested scene load, Start, Update, coroutines, deferred destruction, then
        /// end-of-frame waits.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            if (pendingScene is int scene)
            {
                pendingScene = null;
                LoadScene(scene);
            }

            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<Behaviour> behaviours = ActiveObjects().SelectMany(o => o.components.OfType<Behaviour>()).Where(b => b.enableCalled).ToList();
            foreach (Behaviour behaviour in behaviours.Where(b => !b.started && b.enableCalled))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }

            foreach (Behaviour behaviour in behaviours.Where(b => b.enableCalled && b.gameObject.activeInHierarchy))
            {
                Call(behaviour, "Update");
            }

            ResumeCoroutines(c => !(c.routine.Current is WaitForEndOfFrame) && IsReady(c));
            DestroyQueued();
            ResumeCoroutines(c => c.routine.Current is WaitForEndOfFrame);
            Input.pressed.Clear();
        }

        /// <summary>
        /// Drops every object, kept ones included, and all pending work: a fresh start of the player.
        /// </summary>
        public static void Reset()
        {
            destroyQueue.AddRange(roots);
            DestroyQueued();
            coroutines.Clear();
            Input.pressed.Clear();
            pendingScene = null;
            activeScene = -1;
            QuitRequested = false;
            Time.time = 0;
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<GameObject>(roots.Where(r => r.activeSelf).Reverse());
            while (stack.Count > 0)
            {
                GameObject current = stack.Pop();
                yield return current;
                foreach (Transform child in Enumerable.Reverse(current.transform.children).Where(c => c.gameObject.activeSelf))
                {
                    stack.Push(child.gameObject);
                }
            }
        }

        private static void LoadScene(int index)
        {
            if (index < 0 || index >= SceneManager.buildOrder.Count)
            {
                Debug.Emit($"Scene with build index {index} couldn't be loaded", LogType.Error);
                return;
            }

            destroyQueue.AddRange(roots.Where(r => !r.keptOnLoad));
            DestroyQueued();
            List<GameObject> before = roots.ToList();
            activeScene = index;
            loading = true;
            try
            {
                SceneManager.buildOrder[index]();
            }
            finally
            {
                loading = false;
            }

            foreach (GameObject root in roots.Except(before).Where(r => r.activeSelf).ToList())
            {
                ActivationChanged(root, true);
            }
        }

        internal static void Wake(Component component)
        {
            if (loading || !(component is Behaviour behaviour))
            {
                return;
            }

            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }

            if (behaviour.enabled && !behaviour.enableCalled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.enableCalled = true;
                Call(behaviour, "OnEnable");
            }
        }

        /// <summary>
        /// Walks the tree below a GameObject whose active state in the hierarchy just changed.
        /// </summary>
        internal static void ActivationChanged(GameObject gameObject, bool active)
        {
            if (loading || gameObject.activeInHierarchy != active)
            {
                return;
            }

            foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().ToList())
            {
                if (active)
                {
                    Wake(behaviour);
                }
                else
                {
                    Disable(behaviour);
                }
            }

            foreach (Transform child in gameObject.transform.children.ToList().Where(c => c.gameObject.activeSelf))
            {
                ActivationChanged(child.gameObject, active);
            }
        }

        private static void Disable(Behaviour behaviour)
        {
            coroutines.RemoveAll(c => c.owner == behaviour && !c.survivesDeactivation);
            if (behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                Call(behaviour, "OnDisable");
            }
        }

        private static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object target = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (target is GameObject gameObject)
                {
                    DestroyTree(gameObject);
                }
                else if (target is Component component && component.gameObject.components.Remove(component))
                {
                    DestroyComponent(component);
                }
            }
        }

        private static void DestroyTree(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }

            foreach (Transform child in gameObject.transform.children.ToList())
            {
                DestroyTree(child.gameObject);
            }

            foreach (Component component in gameObject.components.ToList())
            {
                DestroyComponent(component);
            }

            gameObject.transform.Reparent(null);
            roots.Remove(gameObject);
            gameObject.destroyed = true;
        }

        private static void DestroyComponent(Component component)
        {
            if (component is Behaviour behaviour)
            {
                Disable(behaviour);
                coroutines.RemoveAll(c => c.owner == behaviour);
                if (behaviour.awoken)
                {
                    Call(behaviour, "OnDestroy");
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type current = type; method == null && current != null; current = current.BaseType)
                {
                    method = current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == 0);
                }

                methods[(type, name)] = method;
            }

            return method;
        }

        /// <summary>
        /// Calls a parameterless method by name; an exception is logged and the frame goes on.
        /// </summary>
        internal static void Call(Behaviour behaviour, string name)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name);
            if (method != null)
            {
                Guard(() => method.Invoke(behaviour, null));
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception is TargetInvocationException { InnerException: Exception inner } ? inner : exception);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName, bool survivesDeactivation)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, methodName = methodName, survivesDeactivation = survivesDeactivation };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Emit($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!", LogType.Error);
                return coroutine;
            }

            coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        private static bool IsReady(Coroutine coroutine)
        {
            switch (coroutine.routine.Current)
            {
                case null:
                    return frameCount > coroutine.yieldFrame;
                case WaitForSeconds _:
                    return Time.time >= coroutine.resumeAt;
                case WaitUntil waitUntil:
                    return Holds(coroutine, waitUntil);
                default:
                    return true;
            }
        }

        private static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && ready(coroutine))
                {
                    Advance(coroutine);
                }
            }
        }

        /// <summary>
        /// Runs the routine until it waits; a WaitUntil that already holds does not wait.
        /// </summary>
        private static void Advance(Coroutine coroutine)
        {
            while (true)
            {
                bool moved = false;
                Guard(() => moved = coroutine.routine.MoveNext());
                if (!moved)
                {
                    coroutines.Remove(coroutine);
                    return;
                }

                object current = coroutine.routine.Current;
                coroutine.yieldFrame = frameCount;
                coroutine.resumeAt = Time.time + ((current as WaitForSeconds)?.seconds ?? 0);
                if (!(current is WaitUntil waitUntil) || !Holds(coroutine, waitUntil))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// A predicate that throws is logged and ends its coroutine.
        /// </summary>
        private static bool Holds(Coroutine coroutine, WaitUntil waitUntil)
        {
            bool holds = false;
            bool threw = true;
            Guard(() =>
            {
                holds = waitUntil.predicate();
                threw = false;
            });
            if (threw)
            {
                coroutines.Remove(coroutine);
            }

            return holds;
        }
    }
}
