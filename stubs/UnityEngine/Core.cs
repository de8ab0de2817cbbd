// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with the message calls of a running scene.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed;
            bool bNull = b is null || b.m_Destroyed;
            if (aNull || bNull)
            {
                return aNull == bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o is null) && !o.m_Destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && m_Destroyed;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate(original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // Only GameObjects and components can be cloned in this stub, and any other Object,
            // such as a ScriptableObject or a material, throws this exception, whereas Unity's
            // Instantiate copies such an object.
            if (source == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = ObjectCloner.CloneTree(source, false, map);
            clone.name = source.name + "(Clone)";
            EngineLoop.Spawn(clone, parent, worldPositionStays);
            return map[original];
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            EngineLoop.QueueDestroy(obj, t);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool m_IsAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
            EngineLoop.AddRoot(this, true);
        }

        public GameObject(string name, params Type[] components) : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            EngineLoop.AddRoot(this, true);
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_IsAsset)
                {
                    return false;
                }
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            EngineLoop.OnActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = ObjectCloner.NewComponent(type, this);
            if (activeInHierarchy)
            {
                EngineLoop.Activate(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t && !c.m_Destroyed)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(m_Transform, includeInactive, list);
            return list.ToArray();
        }

        static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.m_GameObject.m_ActiveSelf)
            {
                return;
            }
            list.AddRange(t.m_GameObject.GetComponents<T>());
            foreach (Transform child in t.m_Children)
            {
                CollectInChildren(child, includeInactive, list);
            }
        }

        /// <summary>
        /// Finds an active scene object by name, or by a '/'-separated path from a root.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.HierarchyOrder())
            {
                // A path here matches any full path that ends with that text, so 'B/C' also finds
                // an object under 'AB', and a name with a leading '/' never matches; Unity
                // compares whole names along the path and reads a leading '/' as starting from a
                // root.
                if (go.activeInHierarchy && (go.name == name || (name.Contains("/") && EngineLoop.PathOf(go).EndsWith(name))))
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_EnableCalled;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                EngineLoop.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !m_Destroyed && m_GameObject.activeInHierarchy; }
        }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour m_Owner;
        internal object m_Waiting;
        internal float m_WaitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine is registered and takes its first step even when the GameObject is
            // inactive; Unity refuses to start a coroutine on an inactive GameObject and logs an
            // error instead.
            var co = new Coroutine(this, routine);
            EngineLoop.StartCoroutine(co);
            return co;
        }

    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount { get { return m_Children.Count; } }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            // World Euler angles are added to the parent's angles here, while Unity composes the
            // two rotations as quaternions, so the results can differ once rotations about
            // different axes are combined.
            get { return m_Parent == null ? localEulerAngles : m_Parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = m_Parent == null ? value : value - m_Parent.eulerAngles; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        /// <summary>
        /// World position composes scale and translation through the parents; rotation is kept
        /// but does not turn child positions.
        /// </summary>
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value, m_LocalPosition); }
        }

        public Vector3 TransformPoint(Vector3 local)
        {
            return position + Vector3.Scale(lossyScale, local);
        }

        internal Vector3 InverseTransformPoint(Vector3 world, Vector3 fallback)
        {
            Vector3 s = lossyScale;
            Vector3 d = world - position;
            return new Vector3(s.x != 0 ? d.x / s.x : fallback.x, s.y != 0 ? d.y / s.y : fallback.y, s.z != 0 ? d.z / s.z : fallback.z);
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
            {
                return;
            }
            bool was = m_GameObject.activeInHierarchy;
            SetParentSilently(p, worldPositionStays);
            EngineLoop.OnActiveChanged(m_GameObject, was);
        }

        internal void SetParentSilently(Transform p, bool worldPositionStays)
        {
            GameObject go = m_GameObject;
            Vector3 worldPos = position;
            Vector3 worldScale = lossyScale;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else
            {
                EngineLoop.RemoveRoot(go);
            }
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
            }
            else if (!go.m_IsAsset)
            {
                EngineLoop.AddRoot(go, false);
            }
            // Only the world scale and position are kept here, and the local rotation is left as
            // it was, whereas Unity also keeps the world rotation when worldPositionStays is true.
            if (worldPositionStays)
            {
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x != 0 ? worldScale.x / ps.x : m_LocalScale.x, ps.y != 0 ? worldScale.y / ps.y : m_LocalScale.y, ps.z != 0 ? worldScale.z / ps.z : m_LocalScale.z);
                position = worldPos;
            }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        /// <summary>
        /// Finds a child by name, or a descendant by a '/'-separated path; inactive ones too.
        /// </summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        List<Transform> Siblings()
        {
            return m_Parent != null ? m_Parent.m_Children : EngineLoop.RootTransforms();
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent == null)
            {
                EngineLoop.SetRootIndex(m_GameObject, index);
                return;
            }
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Mathf.Clamp(index, 0, m_Parent.m_Children.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical,
        }

        [SerializeField] internal Vector2 m_SizeDelta = new Vector2(100, 100);

        /// <summary>
        /// offsetMin and offsetMax are plain fields in this stub, set and read on their own, while
        /// Unity derives them from the anchors, pivot, anchored position and sizeDelta.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public Rect rect
        {
            // The rect is always centred, as if the pivot were in the middle, and sized by
            // sizeDelta alone; in Unity it follows the pivot and, with stretched anchors, also the
            // parent's size.
            get { return new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // The size is written straight into sizeDelta; Unity subtracts the part of the
            // parent's size spanned by the anchors, so the two agree only when the anchors meet on
            // that axis.
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta.x = size;
            }
            else
            {
                m_SizeDelta.y = size;
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
