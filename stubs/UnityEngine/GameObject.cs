// Stand-in for Unity's GameObject: active state, layer, tag, components, SendMessage, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal readonly Transform tr;
        internal bool self = true, isAsset, kept;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.assetDepth > 0;
            if (!isAsset) Engine.objects.Add(this);
            tr = (Transform)Attach(new Transform());
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (!isAsset) Engine.comps.Add(c);
            return c;
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return self; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; !(t is null); t = t.p) if (!t.go.self) return false;
                return !destroyed;
            }
        }

        // Unity 4: reading `active` gives the state in the hierarchy, setting it is SetActive.
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Engine.SyncTree(this);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in tr.All()) t.go.self = state;
            Engine.SyncTree(this);
        }

        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            Type t = Engine.FindType(className);
            if (t == null) { Debug.LogError("AddComponent: no script named " + className); return null; }
            return AddComponent(t);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type need in r.types)
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T t) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (Component c in comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            foreach (Transform t in tr.All())
                if (t.go.activeInHierarchy)
                    foreach (Component c in t.go.comps) if (c is T r) return r;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            foreach (Transform t in tr.All())
                if (includeInactive || t.go.activeInHierarchy)
                    foreach (Component c in t.go.comps) if (c is T r) l.Add(r);
            return l.ToArray();
        }

        public void SendMessage(string methodName) { Send(methodName, false, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, false, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, true, value, options); }

        void Send(string m, bool hasArg, object value, SendMessageOptions options)
        {
            bool found = false;
            // Components of an inactive object are called too, while Unity sends no messages to
            // inactive objects.
            foreach (Component c in comps.ToArray())
                if (!c.destroyed) found |= Engine.Call(c, m, hasArg, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + m + " has no receiver!");
        }

        // A plain name finds the first active object so named; "a/b/c" walks down from an object named a.
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/', 1);
            bool rooted = name.StartsWith("/");
            string first = slash < 0 ? name.TrimStart('/') : name.Substring(rooted ? 1 : 0, slash - (rooted ? 1 : 0));
            foreach (GameObject g in Engine.objects.ToArray())
            {
                if (g.destroyed || g.name != first || (rooted && !(g.tr.p is null))) continue;
                Transform t = slash < 0 ? g.tr : g.tr.Find(name.Substring(slash + 1));
                if (!(t is null) && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
    }
}
