// Stand-in for UnityEngine.GameObject: components, activation, lookup by name/tag, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        static readonly Dictionary<string, Type> s_TypeByName = new Dictionary<string, Type>();

        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_DontDestroyOnLoad;
        readonly Transform m_Transform;

        /// <summary>
        /// Any string is accepted as a tag here; Unity throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            Attach(m_Transform);
            s_All.Add(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // This stub makes only a named object with a Transform; Unity also adds a mesh filter,
            // a renderer and a collider for the shape.
            return new GameObject(type.ToString());
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf)
                    return false;
                Transform p = m_Transform.m_Parent;
                return p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy)
                RefreshTree();
        }

        public void SetActiveRecursively(bool state)
        {
            SetSelfRecursively(state);
            RefreshTree();
        }

        void SetSelfRecursively(bool state)
        {
            m_ActiveSelf = state;
            foreach (Transform c in m_Transform.m_Children)
                c.m_GameObject.SetSelfRecursively(state);
        }

        // Brings every behaviour of the subtree to the state its activation and enabled flag ask for (Awake/OnEnable/OnDisable).
        internal void RefreshTree()
        {
            foreach (Component c in m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null)
                    b.RefreshState();
            }
            foreach (Transform t in m_Transform.m_Children.ToArray())
                t.m_GameObject.RefreshTree();
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                PlayerLoop.s_Behaviours.Add(mb);
        }

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
        {
            GameObject c = new GameObject(m_Name);
            c.m_ActiveSelf = m_ActiveSelf;
            c.tag = tag;
            c.layer = layer;
            map[this] = c;
            map[m_Transform] = c.m_Transform;
            c.m_Transform.m_LocalPosition = m_Transform.m_LocalPosition;
            c.m_Transform.m_LocalRotation = m_Transform.m_LocalRotation;
            c.m_Transform.m_LocalScale = m_Transform.m_LocalScale;
            if (parent != null)
            {
                c.m_Transform.m_Parent = parent;
                parent.m_Children.Add(c.m_Transform);
            }
            foreach (Component comp in m_Components)
            {
                if (comp is Transform)
                    continue;
                Component n = (Component)Activator.CreateInstance(comp.GetType(), true);
                c.Attach(n);
                map[comp] = n;
            }
            foreach (Transform t in m_Transform.m_Children)
                t.m_GameObject.CloneTree(c.m_Transform, map);
            return c;
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed)
                return;
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.m_Live)
                    {
                        b.m_Live = false;
                        PlayerLoop.CallMessage(b, "OnDisable");
                    }
                }
            foreach (GameObject g in tree)
                foreach (Component c in g.m_Components.ToArray())
                {
                    Behaviour b = c as Behaviour;
                    if (b != null && b.m_Awoken && !b.m_Destroyed)
                        PlayerLoop.CallMessage(b, "OnDestroy");
                }
            Transform p = m_Transform.m_Parent;
            if (p != null)
                p.m_Children.Remove(m_Transform);
            m_Transform.m_Parent = null;
            tree.Clear();
            CollectTree(tree);
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
                s_All.Remove(g);
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    PlayerLoop.Unregister(c);
                }
            }
        }

        void CollectTree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform t in m_Transform.m_Children)
                t.m_GameObject.CollectTree(list);
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (s_TypeByName.TryGetValue(name, out found))
                return found;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t))
                    {
                        found = t;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            if (found != null)
                s_TypeByName[name] = found;
            return found;
        }

        public Component AddComponent(Type componentType)
        {
            foreach (object a in componentType.GetCustomAttributes(true))
            {
                if (a.GetType().Name != "RequireComponent")
                    continue;
                foreach (FieldInfo f in a.GetType().GetFields())
                    if (f.FieldType == typeof(Type))
                        RequireComponent((Type)f.GetValue(a));
                foreach (PropertyInfo p in a.GetType().GetProperties())
                    if (p.PropertyType == typeof(Type))
                        RequireComponent((Type)p.GetValue(a, null));
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Behaviour b = c as Behaviour;
            if (b != null)
                b.RefreshState();
            return c;
        }

        void RequireComponent(Type t)
        {
            if (t != null && GetComponent(t) == null)
                AddComponent(t);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(string className)
        {
            Type t = FindType(className);
            if (t == null)
            {
                Debug.LogError("AddComponent: class '" + className + "' not found");
                return null;
            }
            return AddComponent(t);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (c.GetType().Name == type || c.GetType().FullName == type)
                    return c;
            return null;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    list.Add(c);
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            return Cast<T>(GetComponents(typeof(T)));
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return null;
            Component c = GetComponent(type);
            if (c != null)
                return c;
            foreach (Transform t in m_Transform.m_Children)
            {
                c = t.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c))
                    list.Add(c);
            foreach (Transform t in m_Transform.m_Children)
                t.m_GameObject.CollectInChildren(type, includeInactive, list);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), false));
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy)
                    continue;
                Component c = t.m_GameObject.GetComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        internal static T[] Cast<T>(Component[] list)
        {
            T[] result = new T[list.Length];
            for (int i = 0; i < list.Length; i++)
                result[i] = (T)(object)list[i];
            return result;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            string rest = null;
            bool rooted = name.StartsWith("/");
            string first = rooted ? name.Substring(1) : name;
            int slash = first.IndexOf('/');
            if (slash >= 0)
            {
                rest = first.Substring(slash + 1);
                first = first.Substring(0, slash);
            }
            foreach (GameObject go in s_All.ToArray())
            {
                if (go.m_Name != first || (rooted && go.m_Transform.m_Parent != null))
                    continue;
                Transform t = rest == null ? go.m_Transform : go.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy)
                    return t.m_GameObject;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in s_All)
                if (go.tag == tag && go.activeInHierarchy)
                    return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_All)
                if (go.tag == tag && go.activeInHierarchy)
                    list.Add(go);
            return list.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Receive(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                received |= t.m_GameObject.Receive(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!ReceiveTree(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        bool ReceiveTree(string methodName, object value)
        {
            bool received = Receive(methodName, value);
            foreach (Transform t in m_Transform.m_Children.ToArray())
                received |= t.m_GameObject.ReceiveTree(methodName, value);
            return received;
        }

        // Calls the method on every script of this object (disabled scripts too), as Unity's messages do; not on inactive objects.
        bool Receive(string methodName, object value)
        {
            if (!activeInHierarchy)
                return false;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && PlayerLoop.SendTo(mb, methodName, value))
                    received = true;
            }
            return received;
        }
    }
}
