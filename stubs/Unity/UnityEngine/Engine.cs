// Stand-in for the Unity engine's player loop: the scene's objects, the frame, messages, coroutines, destroys, cloning and scene loads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// What the engine does around the game's scripts. The app and the tests drive it: they build
    /// scenes, step frames and give input; the scripts only see it through the Unity API.
    /// </summary>
    public static class Engine
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly MainThreadContext context = new MainThreadContext();
        private static Action dragEnd;
        private static bool loading;
        private static string sceneToLoad;
        private static int frame;

        /// <summary>Run on the main thread at the start of every frame, before input (network messages).</summary>
        internal static event Action BeforeFrame;

        /// <summary>Run on the main thread after LateUpdate (the network tick's sends).</summary>
        internal static event Action AfterFrame;

        /// <summary>Each object of the scene, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects
        {
            get { return objects; }
        }

        /// <summary>Names the code that builds a scene, for SceneManager.LoadScene.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Takes an object built during a scene's loading out of the scene: a prefab.</summary>
        public static void MakePrefab(GameObject go)
        {
            objects.Remove(go);
            go.inScene = false;
            foreach (Transform child in go.transform)
            {
                MakePrefab(child.gameObject);
            }
        }

        /// <summary>Forgets every object, coroutine and pending call: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Kill(go);
            }
            coroutines.Clear();
            toDestroy.Clear();
            sceneToLoad = null;
            dragEnd = null;
            Time.time = 0;
            Input.EndFrame();
            context.Drain();
        }

        /// <summary>One frame of the player loop, with <paramref name="input"/> given in its input phase.</summary>
        public static void Step(float deltaTime, Action input = null)
        {
            OnMainThread(() =>
            {
                frame++;
                Time.deltaTime = deltaTime;
                Time.time += deltaTime;
                context.Drain();
                BeforeFrame?.Invoke();
                Action endDrag = dragEnd;
                dragEnd = null;
                endDrag?.Invoke();
                input?.Invoke();
                foreach (Behaviour b in Behaviours())
                {
                    if (!b.started && Live(b))
                    {
                        b.started = true;
                        SendMessage(b, "Start");
                    }
                }
                Send("Update");
                RunCoroutines();
                // Physics here is one Rigidbody.Simulate call per active object per frame, after
                // Update and coroutines, and no FixedUpdate message is sent. Unity instead steps
                // physics and FixedUpdate on a fixed timestep before Update.
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.activeInHierarchy)
                    {
                        go.GetComponent<Rigidbody>()?.Simulate();
                    }
                }
                Send("LateUpdate");
                AfterFrame?.Invoke();
                DestroyPending();
                LoadPendingScene();
                Input.EndFrame();
            });
        }

        /// <summary>A click on an object: its button if interactable, its OnMouseDown, the mouse button down this frame.</summary>
        public static void Click(GameObject go)
        {
            Input.PressMouse();
            Button button = go.GetComponent<Button>();
            // The button's onClick fires as soon as the mouse is pressed here, while Unity's
            // Button fires it when the pointer is released over the button.
            if (button != null && button.interactable && button.enabled)
            {
                button.onClick.Invoke();
            }
            // OnMouseDown goes to every enabled MonoBehaviour on the object with no collider or
            // raycast test, whereas Unity sends it only to objects hit through a collider.
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.enabled)
                {
                    SendMessage(b, "OnMouseDown");
                }
            }
        }

        /// <summary>A drag of an object to a screen point: begin and drag in this frame, end in the next, after one Update.</summary>
        public static void Drag(GameObject go, Vector2 to)
        {
            PointerEventData data = new PointerEventData { position = to };
            // Handlers are called directly on each component, even on disabled behaviours or
            // inactive objects, while Unity's event system raycasts first and skips components
            // that are not active and enabled.
            foreach (Component c in go.components.ToArray())
            {
                Guard(c, "OnBeginDrag", () => (c as IBeginDragHandler)?.OnBeginDrag(data));
                Guard(c, "OnDrag", () => (c as IDragHandler)?.OnDrag(data));
            }
            dragEnd = () =>
            {
                foreach (Component c in go.components.ToArray())
                {
                    Guard(c, "OnEndDrag", () => (c as IEndDragHandler)?.OnEndDrag(data));
                }
            };
        }

        /// <summary>Runs code as the engine's main thread does: with its synchronization context, exceptions logged.</summary>
        public static void OnMainThread(Action action)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        internal static void Register(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        internal static List<GameObject> FindActive(Predicate<GameObject> match)
        {
            return objects.FindAll(g => g.activeInHierarchy && match(g));
        }

        /// <summary>Awake then OnEnable for the behaviours of a tree that has just become active.</summary>
        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Awaken(c);
            }
            foreach (Transform child in go.transform)
            {
                Activate(child.gameObject);
            }
        }

        internal static void Awaken(Component c)
        {
            if (loading || !(c is Behaviour b) || b.destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                SendMessage(b, "Awake");
            }
            if (b.enabled && b.gameObject.activeInHierarchy)
            {
                SendMessage(b, "OnEnable");
            }
        }

        internal static void SendMessage(Behaviour b, string method)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue((type, method), out MethodInfo info))
            {
                for (Type t = type; info == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    info = t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, method)] = info;
            }
            if (info != null)
            {
                Guard(b, method, () =>
                {
                    if (info.Invoke(b, null) is IEnumerator routine && b is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, routine);
                    }
                });
            }
        }

        private static void Guard(Component c, string method, Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(c.GetType().Name + "." + method + " on " + c.name + ": " + inner);
            }
        }

        private static List<Behaviour> Behaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        private static bool Live(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
        }

        private static void Send(string method)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b.started && Live(b))
                {
                    SendMessage(b, method);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, startFrame = frame };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Coroutines stop when their object is no longer active.</summary>
        internal static void StopInactiveCoroutines()
        {
            coroutines.RemoveAll(c => !c.owner.gameObject.activeInHierarchy);
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.startFrame != frame && Time.time >= c.resumeAt && (c.waitFor == null || c.waitFor.done))
                {
                    Advance(c);
                }
            }
        }

        private static void Advance(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.activeInHierarchy)
            {
                Finish(c);
                return;
            }
            c.waitFor = null;
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more = false;
                Guard(c.owner, "coroutine", () => more = top.MoveNext());
                if (!more)
                {
                    c.stack.Pop();
                    continue;
                }
                if (top.Current is WaitForSeconds wait)
                {
                    c.resumeAt = Time.time + wait.seconds;
                }
                else if (top.Current is Coroutine other)
                {
                    c.waitFor = other;
                }
                else if (top.Current is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                return;
            }
            Finish(c);
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void DestroyLater(Object o)
        {
            toDestroy.Add(o);
        }

        private static void DestroyPending()
        {
            // Destroyed objects and components get no OnDisable or OnDestroy message here, unlike
            // Unity, which sends these to their behaviours.
            foreach (Object o in toDestroy.ToArray())
            {
                if (o is GameObject go)
                {
                    Kill(go);
                }
                else if (o is Component c && !(c is Transform))
                {
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            toDestroy.Clear();
        }

        private static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform)
            {
                Kill(child.gameObject);
            }
            go.transform.SetParent(null);
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            objects.Remove(go);
            coroutines.RemoveAll(c => c.owner.gameObject == (object)go);
        }

        internal static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
            sceneToLoad = name;
        }

        private static void LoadPendingScene()
        {
            if (sceneToLoad == null)
            {
                return;
            }
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keep)
                {
                    Kill(go);
                }
            }
            int first = objects.Count;
            loading = true;
            try
            {
                scenes[name]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.GetRange(first, objects.Count - first))
            {
                if (go.transform.parent == null)
                {
                    Activate(go);
                }
            }
        }

        /// <summary>Instantiate: a copy of the tree whose fields point into the copy where the original's pointed into the original.</summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasLoading = loading;
            loading = true;
            GameObject clone;
            try
            {
                clone = CopyTree(original, parent, map);
                clone.name = original.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component source && !(source is Transform))
                    {
                        CopyFields(source, (Component)pair.Value, map);
                    }
                    if (pair.Key is Button button)
                    {
                        ((Button)pair.Value).onClick.CopyPersistent(button.onClick, target => Remap(target, map));
                    }
                }
            }
            finally
            {
                loading = wasLoading;
            }
            Activate(clone);
            return clone;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            Transform t = copy.transform;
            t.SetParent(parent);
            t.localPosition = original.transform.localPosition;
            t.localScale = original.transform.localScale;
            t.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = t;
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    Component cc = copy.AddComponent(c.GetType());
                    map[c] = cc;
                    if (c is Behaviour b)
                    {
                        ((Behaviour)cc).enabled = b.enabled;
                    }
                }
            }
            foreach (Transform child in original.transform)
            {
                CopyTree(child.gameObject, t, map);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Unlike Unity's serialization, public fields marked NonSerialized are still
                    // copied. List values and other serializable class instances are shared by
                    // reference with the original instead of deep-copied. Only arrays are copied,
                    // element by element through Remap.
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    if (!serialized || f.IsInitOnly || IsNetworkVariable(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
        }

        private static bool IsNetworkVariable(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Unity.Netcode.NetworkVariable<>);
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            return value;
        }

        /// <summary>The engine's SynchronizationContext: continuations and async void failures come back to the frame loop.</summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Enqueue((d, state));
            }

            public void Drain()
            {
                int count = queue.Count;
                while (count-- > 0 && queue.TryDequeue(out (SendOrPostCallback callback, object state) item))
                {
                    try
                    {
                        item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
