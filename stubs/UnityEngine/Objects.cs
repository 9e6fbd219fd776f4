// A stand-in for Unity, written for this project (not Unity's code): objects, components and transforms.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public class Object
    {
        public string name;

        // The game instantiates GameObjects only
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be cloned here: passing a component gives a null reference at
            // this cast, whereas Unity clones the component's whole GameObject and returns the
            // matching component of the copy.
            GameObject copy = (original as GameObject).Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (copy.activeSelf) Engine.Activate(copy);
            return copy as T;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // Anything but a GameObject is ignored in this stub, whereas Unity's Destroy also
            // removes a single component from its GameObject.
            if (obj is GameObject gameObject) Engine.Destroy(gameObject, t);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            if (copy is MonoBehaviour behaviour) behaviour.Reset();
            owner.components.Add(copy);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (value && this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy) Engine.Call(behaviour, "OnEnable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal List<Engine.Routine> routines = new List<Engine.Routine>();
        internal List<Engine.Invocation> invocations = new List<Engine.Invocation>();

        internal void Reset()
        {
            awoken = started = false;
            routines = new List<Engine.Routine>();
            invocations = new List<Engine.Invocation>();
        }

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => invocations.Add(new Engine.Invocation(methodName, time, -1f));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => invocations.Add(new Engine.Invocation(methodName, time, repeatRate));
        public void CancelInvoke() => invocations.Clear();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!wasActive && activeInHierarchy) Engine.Activate(this);
            else if (wasActive && !activeInHierarchy) Engine.Deactivate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found) return found;
            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.GetComponent<T>() is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour && !Engine.loading && activeInHierarchy) Engine.Wake(behaviour);
            return component;
        }

        /// <summary>
        /// A tag that matches no active object gives null in this stub, even if the tag was never
        /// defined, whereas Unity throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(o => o.tag == tag && o.activeInHierarchy);

        // The host delivers collisions and triggers this way
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (Component component in components.ToArray())
                if (component is MonoBehaviour behaviour && behaviour.enabled && activeInHierarchy) Engine.Call(behaviour, methodName, value);
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.SetParent(parent);
            foreach (Component component in components)
                if (!(component is Transform)) component.CopyTo(copy);
            foreach (Transform child in transform) child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Vector3 worldPosition;
        private readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Rotation is a plain field here: setting it neither turns nor moves the children, whereas
        /// in Unity children rotate with their parent.
        /// </summary>
        public Quaternion rotation;
        public Transform parent { get; private set; }

        // Children move with their parent
        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children) child.position += delta;
            }
        }

        public Vector3 right => rotation * new Vector3(1f, 0f, 0f);
        public Vector3 up => rotation * new Vector3(0f, 1f, 0f);

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }
}
