// Stand-in for the Unity engine: objects, components and transforms, as the scripts in src/ use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object counts as null, as in Unity.
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Engine.pendingDestroy.Add(obj);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>
        /// Copies the object and its components, pointing references to the original's own
        /// components at the copy's, puts it in the scene and calls its Awake at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = (GameObject)original.MemberwiseClone();
            var map = new Dictionary<object, object> { [original] = copy };
            copy.components = original.components.Select(c => (Component)(map[c] = c.MemberwiseClone())).ToList();
            foreach (Component c in copy.components)
            {
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(c);
                        if (value != null && map.TryGetValue(value, out object own))
                        {
                            f.SetValue(c, own);
                        }
                    }
                }
                c.Cloned();
            }
            copy.transform = copy.GetComponent<Transform>();
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.objects.Add(copy);
            Engine.Send(copy, "Awake", null);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        // A new object stands in the scene at once.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Active objects in the scene only.
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Gives a copy made by Instantiate its own state where a field holds more than a value.
        internal virtual void Cloned()
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine at once up to its first yield.
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    /// <summary>
    /// A child follows its parent's position, rotation and scale; only z turns. Positions are set
    /// on roots only (the runner places children by localPosition).
    /// </summary>
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        float angle;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = value;
        }

        public Quaternion rotation
        {
            get => new Quaternion { angle = (parent == null ? 0f : parent.rotation.angle) + angle };
            set => angle = value.angle - (parent == null ? 0f : parent.rotation.angle);
        }

        Vector3 TransformPoint(Vector3 p)
        {
            float rad = angle * Mathf.Deg2Rad, x = p.x * localScale.x, y = p.y * localScale.y;
            var local = new Vector3(localPosition.x + x * Mathf.Cos(rad) - y * Mathf.Sin(rad),
                localPosition.y + x * Mathf.Sin(rad) + y * Mathf.Cos(rad), localPosition.z + p.z * localScale.z);
            return parent == null ? local : parent.TransformPoint(local);
        }
    }
}
