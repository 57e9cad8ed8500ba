// Stand-in for the Unity engine, not Unity's code: objects, components and the scene's hierarchy,
// with only the members that the game's scripts call, doing what Unity's documentation says
// where the scripts rely on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object obj) { return obj != null; }

        public override bool Equals(object other) { return this == other as Object; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return Clone(original, null, Quaternion.identity); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, position, rotation);
        }

        // Clones the object with its children and components, points the clone's references into
        // the original at the clone's own parts, and wakes the clone at once.
        static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(map, null);
            foreach (Object part in map.Values.ToList())
            {
                if (part is Component) Remap(part, map);
                if (part is GameObject go) Host.Register(go);
            }
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation;
            }
            Host.Awaken(copy);
            return (T)map[original];
        }

        static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(target);
                    if (value is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(target, mapped);
                    else if (value is Array array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) copy.SetValue(m, i);
                        f.SetValue(target, copy);
                    }
                }
        }

        public static void Destroy(Object obj, float t = 0f) { Host.destroys.Add((obj, Time.time + t)); }

        public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.Root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Host.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components)
                .Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool persistent, inScene;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform);
            AddComponent(transformType);
            Host.Register(this);
            foreach (Type type in components)
                if (type != transformType) AddComponent(type);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Host.Awaken(this);
            else Host.StopCoroutines(this);
        }

        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour) Host.Awaken(this);
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        // The object itself and its active children, depth first.
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeInHierarchy) return new T[0];
            return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() != null) return t.GetComponent<T>();
            return default(T);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        // Calls the named method on each MonoBehaviour of an active object; one that returns
        // IEnumerator is started as a coroutine.
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
                {
                    MethodInfo method = Host.Method(behaviour.GetType(), methodName);
                    if (method == null) continue;
                    received = true;
                    object result = Host.Call(behaviour, method, value);
                    if (result is IEnumerator routine) behaviour.StartCoroutine(routine);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver on " + name);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            var copy = (GameObject)MemberwiseClone();
            copy.components = new List<Component>();
            copy.persistent = copy.inScene = false;
            map[this] = copy;
            foreach (Component c in components)
            {
                var cc = (Component)c.MemberwiseCloneFor(copy);
                map[c] = cc;
                copy.components.Add(cc);
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = parent;
            if (parent != null) parent.children.Add(copy.transform);
            foreach (Transform child in transform.children)
                child.gameObject.CloneTree(map, copy.transform);
            return copy;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        internal Component MemberwiseCloneFor(GameObject copy)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = copy;
            if (clone is MonoBehaviour behaviour) behaviour.awoken = behaviour.started = false;
            return clone;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        // Runs the coroutine to its first yield at once.
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return Host.StartCoroutine(this, (IEnumerator)Host.Call(this, Host.Method(GetType(), methodName), value), methodName);
        }

        // Stops only the coroutines that were started by that name.
        public void StopCoroutine(string methodName)
        {
            Host.StopWhere(c => c.owner == this && c.name == methodName);
        }

        public void Invoke(string methodName, float time) { Host.invokes.Add((this, methodName, Time.time + time)); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object wait;
        internal float due;
        internal int frame;
        internal bool done;
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }

        internal Transform Root { get { return parent == null ? this : parent.Root; } }

        internal IEnumerable<Transform> Descendants() { return new[] { this }.Concat(children.SelectMany(c => c.Descendants())); }

        // World position: the parent's plus the local one (no rotation or scale).
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

        // Keeps the world position.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parent != null) parent.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            position = world;
        }

        public void SetAsLastSibling()
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Add(this);
        }

        // A direct child by name, active or not.
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }

        public int GetSiblingIndex() { return parent == null ? 0 : parent.children.IndexOf(this); }
    }

    public class RectTransform : Transform { }
}
