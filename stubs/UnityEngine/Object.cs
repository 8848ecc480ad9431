// Stand-in for Unity's object model: Object (fake null after Destroy, Instantiate with references
// remapped into the clone), GameObject, Component and Behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] readonly int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName = "";

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        /// <summary>
        /// Gives the short type name, as "Crate (GameObject)"; Unity prints the namespace-qualified
        /// name, as "Crate (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) =>
            IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
        public override int GetHashCode() => id;

        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Engine.pendingDestroy.Add(obj);
        }
        public static void DestroyObject(Object obj) => Destroy(obj);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, position, rotation);
        public static Object Instantiate(Object original) => Clone(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Clone(original, position, rotation);

        static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            clone.name = source.name + "(Clone)";
            clone.transform.localPosition = position ?? source.transform.position;
            clone.transform.localRotation = (rotation ?? source.transform.rotation).Unit();
            clone.transform.localScale = source.transform.localScale;
            Engine.Register(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.name, from.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes, false);
            go.tag = from.tag; go.layer = from.layer; go.activeSelfValue = from.activeSelfValue;
            map[from] = go;
            map[from.transform] = go.transform;
            foreach (var comp in from.components)
                if (!(comp is Transform)) map[comp] = go.AddComponentQuiet(comp.GetType());
            if (parent != null) go.transform.Attach(parent);
            foreach (Transform child in from.transform.children.ToList())
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // Copies every instance field that is neither [NonSerialized] nor readonly, private
            // ones without [SerializeField] included, and shares dictionaries and plain class
            // instances with the original; Unity's Instantiate copies only serialized fields, so
            // the others keep their initial values in the clone, and it gives each [Serializable]
            // class field its own copy.
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(Remap(e, map));
                    return list;
                default: return v;
            }
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfValue = true;
        [NonSerialized] internal bool isAsset;
        [NonSerialized] Transform trans;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag not defined in the Tag
        /// Manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes, true) { }
        public GameObject(string name, params Type[] components) : this(name, components, true) { }

        internal GameObject(string name, Type[] types, bool register)
        {
            this.name = name;
            trans = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            trans.go = this;
            this.components.Add(trans);
            if (register) Engine.Register(this);
            foreach (var t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => trans;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => activeSelfValue && (trans.parent == null || trans.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        internal Component AddComponentQuiet(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type t)
        {
            var c = AddComponentQuiet(t);
            Engine.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type t) => components.FirstOrDefault(c => !c.destroyed && t.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> found, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            found.AddRange(g.GetComponents<T>());
            foreach (Transform c in g.trans.children) Collect(c.gameObject, found, inactive);
        }

        public void SendMessage(string method, object value = null)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                Engine.Call(b, method, value == null ? null : new[] { value });
        }

        /// <summary>The first active object by name, or by a path of names ("craft/wood(Clone)": wood(Clone) under craft).</summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => Named(g.trans, name) && g.activeInHierarchy);
        static bool Named(Transform t, string path)
        {
            int slash = path.LastIndexOf('/');
            return slash < 0 ? t.name == path : t.name == path.Substring(slash + 1) && t.parent != null && Named(t.parent, path.Substring(0, slash));
        }
        /// <summary>
        /// A tag that no object carries gives null here even when it is not defined, unlike Unity,
        /// which throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public Component GetComponent(Type t) => go.GetComponent(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public bool CompareTag(string t) => go.tag == t;
        public void SendMessage(string method, object value = null) => go.SendMessage(method, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                Engine.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled => enabledValue && go.activeInHierarchy;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
    /// <summary>
    /// The type argument is discarded, so nothing here can act on it; Unity adds the required
    /// component when one carrying this attribute is added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
