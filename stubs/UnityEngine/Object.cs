// Stand-in for Unity's Object: name, id, "destroyed equals null", Destroy, DontDestroyOnLoad, FindObjectOfType, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }
        public override int GetHashCode() { return id; }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Engine.DestroyLater(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj, true); }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject g = obj as GameObject ?? (obj as Component)?.gameObject;
            if (g) g.transform.root.gameObject.kept = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.Live(type)) return o;
            return null;
        }

        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.Live(type)).ToArray(); }

        public static Object Instantiate(Object original) { return Clone(original); }

        // A GameObject (or a component's GameObject) is copied with its whole tree; references into the
        // tree are re-pointed at the copies. Other objects (materials...) are copied member by member.
        static Object Clone(Object original)
        {
            if (Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var o = (Object)original.MemberwiseClone();
                o.id = ++lastId;
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<Component>();
            GameObject copy;
            Engine.suppress++;
            try
            {
                copy = CopyTree(src, null, map, pairs);
                for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
            }
            finally { Engine.suppress--; }
            copy.name = src.name + "(Clone)";
            Transform t = copy.transform, st = src.transform;
            if (!(st.p is null)) { t.position = st.position; t.rotation = st.rotation; }
            Engine.SyncTree(copy);
            return original is Component c ? (Object)map[c] : copy;
        }

        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            var d = new GameObject(s.name) { self = s.self, layer = s.layer, tag = s.tag };
            map[s] = d;
            map[s.transform] = d.transform;
            d.transform.CopyPose(s.transform, parent);
            foreach (Component c in s.comps)
            {
                if (c is Transform) continue;
                Component n = d.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                if (c is Behaviour b) ((Behaviour)n).en = b.en;
                map[c] = n;
                pairs.Add(c);
                pairs.Add(n);
            }
            foreach (Transform k in s.transform.kids) CopyTree(k.go, d.transform, map, pairs);
            return d;
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            for (Type t = s.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) f.SetValue(d, Remap(f.GetValue(s), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object m)) return m;
            Type t = v.GetType();
            if (v is Object || v is string || t.IsValueType) return v;
            if (v is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                map[v] = n;
                if (!t.GetElementType().IsValueType)
                    for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in (IList)v) n.Add(Remap(e, map));
                return n;
            }
            // Delegate fields are copied, and re-bound when their single target is in the copied
            // tree; Unity does not serialize plain C# delegates, so in Unity a clone's delegate
            // fields keep their initializer values.
            if (v is Delegate dl)
                return dl.GetInvocationList().Length == 1 && dl.Target != null && map.TryGetValue(dl.Target, out object nt)
                    ? Delegate.CreateDelegate(t, nt, dl.Method) : v;
            if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            // Anything else, such as a Dictionary or a HashSet, comes back as the same instance,
            // so the copy shares it with the original; Unity does not serialize such collections,
            // so there a clone gets its own from the field initializer.
            return v;
        }
    }
}
