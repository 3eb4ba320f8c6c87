// Stand-in for the Unity engine (UnityEngine): the object tree, components and Unity's null.
// Only the members the game's scripts call, plus what the host needs to build a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Unity's null: a destroyed object tests false and == null
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj)
        {
            if (obj) Loop.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Clones the whole tree of the original; references inside the tree point at the clones.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is Component ? (original as Component).gameObject : original as GameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, null, map);
            // Every copied field keeps its value, private and non-serialized ones included, and
            // only references into the cloned tree are remapped; Unity clones through
            // serialization instead, so fields it does not serialize come out at their initial
            // values there.
            foreach (object copy in new List<object>(map.Values)) RemapFields(copy, map);
            clone.transform.position = position;
            clone.transform.eulerAngles = rotation.eulerAngles;
            clone.Wake();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name + (parent == null ? "(Clone)" : ""), false);
            map[source] = go;
            go.activeSelf = source.activeSelf;
            go.layer = source.layer;
            foreach (Component c in source.components)
            {
                var copy = (Component)c.MemberwiseCloneInternal();
                copy.awoken = false;
                copy.started = false;
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                if (c == source.transform) go.transform = (Transform)copy;
                Loop.Register(copy);
            }
            go.transform.children = new List<Transform>();
            go.transform.parentTransform = parent;
            if (parent != null) parent.children.Add(go.transform);
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        internal object MemberwiseCloneInternal()
        {
            return MemberwiseClone();
        }

        static void RemapFields(object target, Dictionary<object, object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "gameObject" || f.Name == "children" || f.Name == "parentTransform" || f.Name == "components") continue;
                    f.SetValue(target, CopyValue(f.GetValue(target), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value is Delegate || value.GetType().IsValueType) return value;
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            if (value is Array)
            {
                var array = (Array)((Array)value).Clone();
                for (int i = 0; i < array.Length; i++) array.SetValue(CopyValue(array.GetValue(i), map), i);
                return array;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            if (value.GetType().IsSerializable)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
                RemapFields(copy, map);
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public int layer;
        internal bool activeSelfValue = true;
        internal List<Component> components = new List<Component>();

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] types) : this(name, false)
        {
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            transform.name = name;
            components.Add(transform);
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, bool unused)
        {
            this.name = name;
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf
        {
            get { return activeSelfValue; }
            internal set { activeSelfValue = value; }
        }

        public bool activeInHierarchy
        {
            get { return !destroyed && activeSelfValue && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            if (!value && activeInHierarchy) ForEachAlive(c => c.Disable());
            activeSelfValue = value;
            if (value && activeInHierarchy) Wake();
        }

        // Awake and OnEnable for every component of the tree that comes alive
        internal void Wake()
        {
            if (!Loop.running || !activeInHierarchy) return;
            ForEachAlive(c => c.Enable());
        }

        void ForEachAlive(Action<Component> action)
        {
            if (!activeSelfValue) return;
            foreach (Component c in components.ToArray()) action(c);
            foreach (Transform child in transform.children.ToArray()) child.gameObject.ForEachAlive(action);
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            Loop.Register(c);
            if (Loop.running && activeInHierarchy) c.Enable();
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T && !c.destroyed) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T && !c.destroyed) found.Add((T)(object)c);
            return found.ToArray();
        }

        /// <summary>
        /// This stub searches parents whether they are active or not, while Unity's
        /// GetComponentInParent without includeInactive skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentTransform)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// Calls the method on every script of the object; inactive objects get no message.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Loop.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                received = true;
                ParameterInfo[] p = m.GetParameters();
                object[] args = p.Length == 0 ? null : new object[] { value != null ? value : p[0].DefaultValue };
                Loop.Call(c, m, args);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) ForEachAlive(c => c.Disable());
            MarkDestroyed();
            if (transform.parentTransform != null) transform.parentTransform.children.Remove(transform);
        }

        // The whole tree, each script disabled once before
        void MarkDestroyed()
        {
            foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
            foreach (Component c in components) c.destroyed = true;
            destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        internal bool awoken;
        internal bool started;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        internal virtual bool isEnabled { get { return true; } }

        internal void Enable()
        {
            if (destroyed) return;
            if (!awoken)
            {
                awoken = true;
                Loop.Message(this, "Awake");
            }
            if (isEnabled) OnEnabled();
        }

        internal void Disable()
        {
            if (awoken && isEnabled) OnDisabled();
        }

        internal virtual void OnEnabled()
        {
        }

        internal virtual void OnDisabled()
        {
        }
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                bool alive = awoken && gameObject.activeInHierarchy && Loop.running;
                if (!value && alive) OnDisabled();
                enabledValue = value;
                if (value && alive) OnEnabled();
            }
        }

        internal override bool isEnabled { get { return enabledValue; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void OnEnabled()
        {
            Loop.Message(this, "OnEnable");
        }

        internal override void OnDisabled()
        {
            Loop.Message(this, "OnDisable");
        }

        /// <summary>
        /// Starts the coroutine method of that name; it runs after each frame's Updates.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Loop.FindMethod(GetType(), methodName).Invoke(this, null);
            return Loop.StartCoroutine(this, routine);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Loop.invokes.Add(new Loop.Repeat { owner = this, method = Loop.FindMethod(GetType(), methodName), next = Loop.time + time, rate = repeatRate });
        }
    }

    public class Coroutine
    {
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        /// <summary>
        /// A plain field stored per transform: unlike Unity's eulerAngles, it is not combined with
        /// the parents' rotation and turns neither this object nor its children.
        /// </summary>
        public Vector3 eulerAngles;
        /// <summary>
        /// Only stored; nothing here applies it, while Unity scales the object and its children by
        /// it.
        /// </summary>
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // The world position here is the parent's position plus localPosition and nothing
            // more; Unity also applies the parent's rotation and scale, so under a rotated or
            // scaled parent Unity gives other values.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        // The world position is kept, as SetParent does by default
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            position = world;
            if (!was && gameObject.activeInHierarchy) gameObject.Wake();
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        /// <summary>
        /// A plain 100 by 100 rect unless assigned, tied to neither anchoredPosition nor position,
        /// whereas Unity computes rect from the anchors and size.
        /// </summary>
        public Rect rect = new Rect(0, 0, 100, 100);
    }
}
