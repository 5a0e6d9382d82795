// Stand-in for Unity's player loop: the scene, Instantiate and Destroy, the messages, physics steps and frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What Unity's player does around the scripts, driven by the host: one scene, loaded once, and
    /// one call to Frame for each frame.
    /// </summary>
    public static class Engine
    {
        private const float FixedStep = 0.02f;

        /// <summary>Where Debug.Log, opened URLs and the service stand-ins print.</summary>
        public static TextWriter Output = Console.Out;

        internal static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly List<GameObject> _toDestroy = new List<GameObject>();
        private static List<Action> _requests = new List<Action>();
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool _loaded;
        private static int _sequence;
        private static float _fixedTime;

        /// <summary>Empties the scene and sets every stand-in back to a fresh start of the program.</summary>
        public static void Reset()
        {
            Roots.Clear();
            _toDestroy.Clear();
            _requests = new List<Action>();
            _touching.Clear();
            _loaded = false;
            _fixedTime = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Input.Clear();
            EventSystems.EventSystem.current = null;
            Social.Active = null;
            PlayerPrefs.Read();
            GameJolt.API.Service.Reset();
            GooglePlayGames.PlayGamesPlatform.Reset();
        }

        /// <summary>Makes a prefab of an object built in the scene: nothing finds, updates or touches it.</summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            Roots.Remove(gameObject);
            return gameObject;
        }

        /// <summary>Loads the scene: Awake on every active component.</summary>
        public static void Load()
        {
            _loaded = true;
            foreach (GameObject root in Roots.ToList())
            {
                Awaken(root);
            }
        }

        /// <summary>Runs one frame that lasts deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            float frameTime = Math.Min(deltaTime, 1 / 3f);
            List<Action> due = _requests;
            _requests = new List<Action>();
            // Time.time moves to the frame's end before the fixed steps run, so FixedUpdate sees
            // the frame's time, where Unity gives Time.fixedTime there.
            Time.time += frameTime;

            StartPending();
            _fixedTime += frameTime;
            while (_fixedTime >= FixedStep - 1e-5f)
            {
                _fixedTime -= FixedStep;
                Time.deltaTime = FixedStep;
                Send(Started(), "FixedUpdate");
                StepPhysics();
                StartPending();
            }

            Time.deltaTime = frameTime;
            // Only FixedUpdate and Update are sent each frame; LateUpdate, which Unity calls after
            // Update, is never called.
            Send(Started(), "Update");
            foreach (Component component in ActiveComponents().ToList())
            {
                component.Tick(frameTime);
            }
            foreach (Action request in due)
            {
                request();
            }

            Input.Clear();
            foreach (GameObject gameObject in _toDestroy.ToList())
            {
                Remove(gameObject);
            }
            _toDestroy.Clear();
        }

        /// <summary>What Unity does when the player quits: PlayerPrefs are written.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
        }

        /// <summary>Every object of the scene, inactive ones too, parents before children.</summary>
        public static IEnumerable<GameObject> All()
        {
            return Roots.ToList().SelectMany(root => Tree(root, false));
        }

        internal static IEnumerable<GameObject> Active()
        {
            return Roots.ToList().SelectMany(root => Tree(root, true));
        }

        /// <summary>The components of the active objects, in scene order.</summary>
        internal static IEnumerable<Component> ActiveComponents()
        {
            return Active().SelectMany(go => go.components);
        }

        private static IEnumerable<GameObject> Tree(GameObject gameObject, bool activeOnly)
        {
            if (activeOnly && !gameObject.activeSelf)
            {
                yield break;
            }
            yield return gameObject;
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                foreach (GameObject found in Tree(child.gameObject, activeOnly))
                {
                    yield return found;
                }
            }
        }

        /// <summary>A web request's answer, which arrives on the next frame, never inside the call.</summary>
        internal static void Later(Action answer)
        {
            _requests.Add(answer);
        }

        internal static void Print(string line)
        {
            Output.WriteLine(line);
        }

        internal static int NextSequence()
        {
            return ++_sequence;
        }

        private static bool InScene(GameObject gameObject)
        {
            Transform top = gameObject.transform;
            while (top.parent != null)
            {
                top = top.parent;
            }
            return Roots.Contains(top.gameObject);
        }

        /// <summary>Awake, once, on the components of an object that has become active in the loaded scene.</summary>
        internal static void Awaken(GameObject gameObject)
        {
            if (!_loaded || !gameObject.activeInHierarchy || !InScene(gameObject))
            {
                return;
            }
            foreach (GameObject found in Tree(gameObject, true).ToList())
            {
                foreach (Component component in found.components.Where(c => !c.awoken).ToList())
                {
                    component.awoken = true;
                    Call(component, "Awake");
                }
            }
        }

        private static void StartPending()
        {
            List<Component> pending;
            while ((pending = ActiveComponents().Where(c => c.awoken && !c.started).OrderBy(c => c.sequence).ToList()).Count > 0)
            {
                foreach (Component component in pending)
                {
                    component.started = true;
                    Call(component, "Start");
                }
            }
        }

        private static List<Component> Started()
        {
            return ActiveComponents().Where(c => c.started && c is MonoBehaviour).OrderBy(c => c.sequence).ToList();
        }

        private static void Send(List<Component> components, string message)
        {
            foreach (Component component in components)
            {
                if (!component.destroyed && component.gameObject.activeInHierarchy)
                {
                    Call(component, message);
                }
            }
        }

        private static void Call(Component component, string message, params object[] arguments)
        {
            if (!(component is MonoBehaviour))
            {
                return;
            }
            (Type, string) key = (component.GetType(), message);
            if (!_messages.TryGetValue(key, out MethodInfo method))
            {
                method = _messages[key] = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (method != null && method.GetParameters().Length == arguments.Length)
            {
                try
                {
                    method.Invoke(component, arguments);
                }
                catch (TargetInvocationException e)
                {
                    // As in Unity, an exception in a script is logged and the frame goes on.
                    Print(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + component.GetType().Name + "." + message + ")");
                }
            }
        }

        /// <summary>Rigidbodies move by their velocity; colliders that first touch get OnTriggerEnter.</summary>
        private static void StepPhysics()
        {
            List<Component> components = ActiveComponents().ToList();
            foreach (Rigidbody body in components.OfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                // Velocity is kept as it is, with no gravity or drag, unlike Unity's Rigidbody,
                // whose useGravity is on by default.
                body.transform.position = body.transform.position + body.velocity * FixedStep;
            }

            List<Collider> colliders = components.OfType<Collider>().ToList();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i].sequence < colliders[j].sequence ? colliders[i] : colliders[j];
                    Collider b = a == colliders[i] ? colliders[j] : colliders[i];
                    // Any two active colliders within their summed radii count, with no trigger
                    // flag or Rigidbody needed as in Unity, and only entry is reported: there are
                    // no OnTriggerStay or OnTriggerExit calls.
                    if (Vector3.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius)
                    {
                        touching.Add((a, b));
                        if (!_touching.Contains((a, b)))
                        {
                            Trigger(a.gameObject, b);
                            Trigger(b.gameObject, a);
                        }
                    }
                }
            }
            _touching = touching;
        }

        private static void Trigger(GameObject gameObject, Collider other)
        {
            foreach (Component component in gameObject.components.Where(c => c.started).ToList())
            {
                Call(component, "OnTriggerEnter", other);
            }
        }

        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, copies);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;

            // As Unity copies the serialized fields, references into the original point into the copy.
            foreach (KeyValuePair<Object, Object> pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        {
                            object value = field.GetValue(pair.Key);
                            // Every public or SerializeField field is copied, including
                            // NonSerialized ones and types Unity doesn't serialize, and lists or
                            // arrays are shared by reference, where Unity gives the copy its own.
                            field.SetValue(pair.Value, value is Object o && copies.TryGetValue(o, out Object inCopy) ? inCopy : value);
                        }
                    }
                }
            }

            Roots.Add(copy);
            Awaken(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name, false);
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                Component made = (Component)Activator.CreateInstance(component.GetType());
                copy.Attach(made);
                copies[component] = made;
            }
            foreach (Transform child in original.transform.children)
            {
                Transform childCopy = CopyTree(child.gameObject, copies).transform;
                childCopy.parentDirect = copy.transform;
                copy.transform.children.Add(childCopy);
            }
            return copy;
        }

        internal static void Destroy(GameObject gameObject)
        {
            _toDestroy.Add(gameObject);
        }

        private static void Remove(GameObject gameObject)
        {
            if (gameObject.destroyed)
            {
                return;
            }
            if (gameObject.transform.parent == null)
            {
                Roots.Remove(gameObject);
            }
            else
            {
                gameObject.transform.parent.children.Remove(gameObject.transform);
            }
            foreach (GameObject found in Tree(gameObject, false).ToList())
            {
                // Objects are only marked destroyed; OnDestroy, which Unity calls on each script,
                // is never sent.
                found.destroyed = true;
                found.components.ForEach(c => c.destroyed = true);
            }
        }
    }
}
