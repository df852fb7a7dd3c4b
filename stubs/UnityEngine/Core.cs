// Stand-in for the Unity engine (see README.md): objects, components, the transform hierarchy and
// the script lifecycle. The player loop that drives it is in Host.cs.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [System.NonSerialized] internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj) { if (!IsNull(obj)) Host.QueueDestroy(obj, 0f); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child object, this stub marks that object's root to be kept; Unity applies
            // DontDestroyOnLoad only to root objects and warns for any other.
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Clone.Make(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone.Make(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone.Make(original, null, null); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.gameObjects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keepOnLoad;
        internal bool activating;
        /// <summary>
        /// Any string is accepted here, including a tag that is not defined; Unity throws when an
        /// undefined tag is set.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params System.Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            Attach(rect ? new RectTransform() : new Transform());
            Host.gameObjects.Add(this);
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT)
                    if (!t.gameObject.activeSelfFlag) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            Lifecycle.HierarchyChanged(this, before);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(System.Type type)
        {
            var c = (Component)System.Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b) Host.behaviours.Add(b);
            if (c is Collider col) Host.colliders.Add(col);
            if (activeInHierarchy && !activating) Lifecycle.Activate(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (!c.destroyed && c is T t) return t; return default(T); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(transform, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list)
        {
            if (!t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (var child in t.children.ToArray()) Collect(child, list);
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && o.destroyed)) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Host.gameObjects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    string path = name.TrimStart('/');
                    int slash = path.IndexOf('/');
                    if (go.transform.parentT == null && go.name == path.Substring(0, slash))
                    {
                        var t = go.transform.Find(path.Substring(slash + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                else if (go.name == name) return go;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.gameObjects.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [System.NonSerialized] internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        /// <summary>
        /// This stub lets a component only read the tag; Unity's Component.tag can also be set.
        /// </summary>
        public string tag { get { return go.tag; } }
        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [System.NonSerialized] internal bool awoken, started, enabledNow;
        bool enabledFlag = true;
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (awoken && go.activeInHierarchy) Lifecycle.SetEnabled(this, value);
            }
        }
        public bool isActiveAndEnabled { get { return enabledFlag && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopAllCoroutines() { Host.StopCoroutines(this); }
        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        [System.NonSerialized] internal Transform parentT;
        [System.NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 lossyScale
        {
            get { Vector3 p = parentT == null ? Vector3.one : parentT.lossyScale; return new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z); }
        }
        public Vector3 position
        {
            get { return parentT == null ? localPos : parentT.TransformPoint(localPos); }
            set { localPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRot : parentT.rotation * localRot; }
            set { localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Translate(Vector3 translation) { position += TransformDirection(translation); }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(float x, float y, float z, Transform relativeTo)
        {
            var v = new Vector3(x, y, z);
            position += relativeTo != null ? relativeTo.TransformDirection(v) : v;
        }
        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
        public void LookAt(Transform target) { LookAt(target.position); }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d);
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            bool before = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            Lifecycle.HierarchyChanged(go, before);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public int GetSiblingIndex() { return parentT == null ? 0 : parentT.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(System.Math.Max(0, System.Math.Min(index, parentT.children.Count)), this);
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Here anchoredPosition is just the x and y of localPosition; in Unity it is measured from
        /// the anchors and pivot, so the two agree only in some layouts.
        /// </summary>
        public Vector2 anchoredPosition { get { return new Vector2(localPos.x, localPos.y); } set { localPos = new Vector3(value.x, value.y, localPos.z); } }
    }

    static class Messages
    {
        static readonly Dictionary<(System.Type, string), MethodInfo> cache = new Dictionary<(System.Type, string), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static MethodInfo Find(System.Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(Flags).FirstOrDefault(x => x.Name == name);
            return cache[(type, name)] = m;
        }

        public static object Send(Component target, string name, params object[] args)
        {
            if (!(target is MonoBehaviour)) return null;
            var m = Find(target.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                object result = m.Invoke(target, ps.Length == 0 ? null : args.Take(ps.Length).ToArray());
                if (result is IEnumerator e && target is MonoBehaviour mb && m.ReturnType == typeof(IEnumerator)) Host.StartCoroutine(mb, e);
                return result;
            }
            catch (TargetInvocationException ex) { Host.ReportException(ex.InnerException); }
            return null;
        }
    }

    // Awake, OnEnable, OnDisable and OnDestroy as the object's active state and the scripts' enabled
    // state change.
    static class Lifecycle
    {
        public static void Activate(Component c)
        {
            if (!(c is Behaviour b)) return;
            if (!b.awoken) { b.awoken = true; Messages.Send(b, "Awake"); }
            if (b.destroyed || !b.go.activeInHierarchy) return;
            if (b.enabled && !b.enabledNow) { b.enabledNow = true; Messages.Send(b, "OnEnable"); }
        }

        public static void SetEnabled(Behaviour b, bool on)
        {
            if (on == b.enabledNow) return;
            b.enabledNow = on;
            Messages.Send(b, on ? "OnEnable" : "OnDisable");
        }

        public static void HierarchyChanged(GameObject go, bool before)
        {
            bool now = go.activeInHierarchy;
            if (before == now) return;
            if (now)
            {
                foreach (var t in Subtree(go.transform))
                {
                    if (!t.gameObject.activeInHierarchy) continue;
                    t.gameObject.activating = true;
                    foreach (var c in t.gameObject.components.ToArray())
                        if (!c.destroyed && t.gameObject.activeInHierarchy) Activate(c);
                    t.gameObject.activating = false;
                }
            }
            else
            {
                foreach (var t in Subtree(go.transform))
                {
                    foreach (var c in t.gameObject.components.ToArray())
                    {
                        if (c is Behaviour b && b.enabledNow) SetEnabled(b, false);
                        if (c is MonoBehaviour mb) Host.StopCoroutines(mb);
                    }
                }
            }
        }

        public static List<Transform> Subtree(Transform root)
        {
            var list = new List<Transform> { root };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
            return list;
        }
    }

    // Instantiate: copies a GameObject with its children and components, then points references into
    // the original's hierarchy at the clone's parts.
    static class Clone
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Make(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new System.ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // An object that belongs to no GameObject is not copied here: a new instance of its
            // type is built instead, whereas Unity's Instantiate copies the original's data.
            if (source == null) return (Object)System.Activator.CreateInstance(original.GetType(), true);
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            // A registered prefab is kept inactive so that it never runs; its instances come out active.
            if (copy.activeSelf || Host.prefabs.ContainsValue(source)) { copy.activeSelfFlag = false; copy.SetActive(true); }
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new System.Type[0]);
            go.tag = source.tag; go.layer = source.layer; go.activeSelfFlag = parent == null ? false : source.activeSelfFlag;
            Transform st = source.transform, t = go.transform;
            map[source] = go; map[st] = t;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            t.localPos = st.localPos; t.localRot = st.localRot; t.localScl = st.localScl;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)System.Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                if (nc is Behaviour b) { Host.behaviours.Add(b); b.enabled = ((Behaviour)c).enabled; }
                if (nc is Collider col) Host.colliders.Add(col);
                map[c] = nc;
            }
            foreach (var child in st.children) CopyTree(child.gameObject, t, map);
            if (parent == null) go.activeSelfFlag = source.activeSelfFlag;
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly;
                foreach (var f in type.GetFields(Flags))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || typeof(System.Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // Apart from arrays and List<>, which get new containers, values are shared by
                    // reference; Unity also gives the clone its own copies of the serializable
                    // class instances in these fields, and it skips fields of types it cannot
                    // serialize, such as dictionaries.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return !ReferenceEquals(o, null) && map.TryGetValue(o, out var mapped) ? mapped : value;
            if (value is System.Array array)
            {
                var copy = (System.Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
