// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be copied here; passing a component throws
            // InvalidCastException, where Unity copies its GameObject and returns the matching
            // component.
            GameObject source = (GameObject)(Object)original;
            return (T)(Object)Engine.Copy(source, source.transform.position, source.transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Engine.Copy((GameObject)original, position, rotation);
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // A component passed here destroys its whole GameObject, where Unity removes only that
            // component.
            Engine.Destroy((obj as Component)?.gameObject ?? (GameObject)obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.ActiveComponents().OfType<T>().FirstOrDefault();
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) && IsNull(b) || ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        private bool _active = true;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>Creates an object in the scene (made for the host's scene building).</summary>
        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            Attach(new Transform());
            if (inScene)
            {
                Engine.Roots.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return _active; }
        }

        /// <summary>Active with all its parents (made for the host's scene listing).</summary>
        public bool activeInHierarchy
        {
            get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            _active = value;
            if (value)
            {
                Engine.Awaken(this);
            }
        }

        /// <summary>Adds a component (made for the host's scene building).</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            Engine.Awaken(this);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            component.sequence = Engine.NextSequence();
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component component in components.ToList())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                {
                    // Every component with the method gets the call, and nothing happens when none
                    // has it, where Unity's default RequireReceiver option logs an error.
                    method.Invoke(component, method.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
        }

        public static GameObject Find(string name)
        {
            // Only exact names match; Unity also accepts a path of names split by '/'.
            return Engine.Active().FirstOrDefault(go => go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here, where Unity throws.
            return Engine.Active().Where(go => go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal int sequence;
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        /// <summary>Work of the engine's own components each frame (animations play on).</summary>
        internal virtual void Tick(float deltaTime)
        {
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
