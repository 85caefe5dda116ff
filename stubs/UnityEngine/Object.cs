// Stand-in for the Unity engine: objects, components and the scene, written from how the scripts,
// the example and the tests call them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        /// <summary>A GameObject comes back as a copy of its whole hierarchy, with copies of its components.</summary>
        public static Object Instantiate(Object original) => ((GameObject)original).Copy(null);

        /// <summary>A GameObject leaves its parent, its children with it, and is gone from the scene.</summary>
        public static void Destroy(Object obj)
        {
            // Takes effect at once and ignores anything but a GameObject, unlike Unity, which also
            // destroys components and finishes destroying at the end of the frame.
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                foreach (var t in go.GetComponentsInChildren<Transform>(true))
                    t.gameObject.destroyed = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        static readonly List<GameObject> scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            scene.Add(this);
        }

        public Transform transform { get; }
        public int layer { get; set; }
        public bool activeSelf { get; private set; } = true;

        bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component
        {
            var component = Activator.CreateInstance<T>();
            // Runs no Awake, OnEnable or Start, unlike Unity, which calls them on an added script.
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>The object and its descendants, depth first; inactive ones are passed over unless asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeSelf)
                return;
            found.AddRange(components.OfType<T>());
            foreach (var child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        /// <summary>Calls the method, public or not, on each MonoBehaviour of the object; what it throws is logged.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                try
                {
                    // A method that no behaviour has is passed over silently, unlike Unity, whose
                    // default RequireReceiver option logs an error when nothing receives it.
                    method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        public static GameObject Find(string name) => scene.FirstOrDefault(go => go && go.name == name && go.activeInHierarchy);

        /// <summary>The stand-in's own: the host empties the scene, as loading another scene does.</summary>
        public static void DestroyAll()
        {
            foreach (var go in scene.ToArray())
                Destroy(go);
            scene.Clear();
        }

        /// <summary>An asset placed in Resources is no part of the scene.</summary>
        internal void LeaveScene()
        {
            foreach (var t in GetComponentsInChildren<Transform>(true))
                scene.Remove(t.gameObject);
        }

        internal GameObject Copy(Transform parent)
        {
            // The copy keeps the original's name, unlike Unity, whose Instantiate appends
            // "(Clone)".
            var copy = new GameObject(name) { layer = layer, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components.Where(c => !(c is Transform)))
            {
                var clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get => _parent;
            set
            {
                // Leaves localPosition as it was, so the world position follows the new parent,
                // unlike Unity, whose parent setter keeps the world position.
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition += value - position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
