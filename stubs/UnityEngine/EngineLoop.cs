// Stand-in for the Unity player loop: the scene's roots, the message calls (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationPause/Quit),
// coroutines and end-of-frame destruction. A host calls RunFrame once per simulated frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Behaviour> s_PendingStart = new List<Behaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Called with every exception a message call throws; the loop goes on, as Unity's does.
        /// </summary>
        public static Action<Exception> onException = e => Console.Error.WriteLine("Exception: " + e);

        internal static void AddRoot(GameObject go, bool activate)
        {
            if (go.m_IsAsset || go.transform.m_Parent != null || s_Roots.Contains(go))
            {
                return;
            }
            s_Roots.Add(go);
            if (activate && go.activeInHierarchy)
            {
                ActivateTree(go.transform);
            }
        }

        internal static void Spawn(GameObject clone, Transform parent, bool worldPositionStays)
        {
            if (parent != null)
            {
                clone.transform.SetParentSilently(parent, worldPositionStays);
            }
            else
            {
                s_Roots.Add(clone);
            }
            ActivateTree(clone.transform);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        internal static List<Transform> RootTransforms()
        {
            return s_Roots.ConvertAll(g => g.transform);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (s_Roots.Remove(go))
            {
                s_Roots.Insert(Mathf.Clamp(index, 0, s_Roots.Count), go);
            }
        }

        /// <summary>
        /// Every scene object, roots in order and children in sibling order.
        /// </summary>
        public static List<GameObject> HierarchyOrder()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in s_Roots.ToArray())
            {
                Collect(root.transform, list);
            }
            return list;
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.m_Children.ToArray())
            {
                Collect(child, list);
            }
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.m_Parent; t != null; t = t.m_Parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }

        #region messages
        static MethodInfo FindMethod(Type type, string name, Type arg)
        {
            string key = type.FullName + ":" + name;
            if (s_Methods.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            Type[] args = arg == null ? Type.EmptyTypes : new[] { arg };
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[key] = found;
            return found;
        }

        internal static void Send(Behaviour b, string message, object arg = null)
        {
            MethodInfo m = FindMethod(b.GetType(), message, arg == null ? null : arg.GetType());
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(b, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                onException(e.InnerException);
            }
        }

        internal static void Activate(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.m_Destroyed || !b.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                if (b is MonoBehaviour mb)
                {
                    s_Behaviours.Add(mb);
                }
                Send(b, "Awake");
                if (!b.gameObject.activeInHierarchy || b.m_Destroyed)
                {
                    return;
                }
            }
            if (b.enabled && !b.m_EnableCalled)
            {
                b.m_EnableCalled = true;
                if (!b.m_Started && !s_PendingStart.Contains(b))
                {
                    s_PendingStart.Add(b);
                }
                Send(b, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c is Behaviour b && b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                Send(b, "OnDisable");
                if (b is MonoBehaviour mb)
                {
                    // Setting enabled to false also stops the coroutines here; in Unity they stop
                    // only when the GameObject is deactivated or the behaviour is destroyed.
                    StopCoroutines(mb);
                }
            }
        }

        static void ActivateTree(Transform t)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in t.gameObject.m_Components.ToArray())
            {
                Activate(c);
            }
            foreach (Transform child in t.m_Children.ToArray())
            {
                ActivateTree(child);
            }
        }

        static void DeactivateTree(Transform t)
        {
            foreach (Component c in t.gameObject.m_Components.ToArray())
            {
                Deactivate(c);
            }
            foreach (Transform child in t.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    DeactivateTree(child);
                }
            }
        }

        internal static void OnActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                ActivateTree(go.transform);
            }
            else if (!now && wasActive)
            {
                DeactivateTree(go.transform);
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }
        #endregion

        #region coroutines
        internal static void StartCoroutine(Coroutine co)
        {
            s_Coroutines.Add(co);
            Step(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            s_Coroutines.RemoveAll(c => c.m_Owner == owner);
        }

        static bool Waiting(Coroutine co)
        {
            if (co.m_Waiting is WaitForSeconds)
            {
                return Time.time < co.m_WaitUntil;
            }
            if (co.m_Waiting is AsyncOperation op)
            {
                return !op.isDone;
            }
            if (co.m_Waiting is Coroutine inner)
            {
                return s_Coroutines.Contains(inner);
            }
            // Any other yielded value, null included, ends the wait, so the coroutine resumes at
            // the next frame's step after Update; Unity resumes an end-of-frame wait later in the
            // same frame.
            return false;
        }

        static void Step(Coroutine co)
        {
            co.m_Waiting = null;
            while (co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    onException(e);
                    s_Coroutines.Remove(co);
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Waiting = y;
                if (y is WaitForSeconds w)
                {
                    co.m_WaitUntil = Time.time + w.m_Seconds;
                }
                return;
            }
            s_Coroutines.Remove(co);
        }
        #endregion

        #region destruction
        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    DeactivateTree(go.transform);
                }
                if (go.transform.m_Parent != null)
                {
                    go.transform.m_Parent.m_Children.Remove(go.transform);
                    go.transform.m_Parent = null;
                }
                s_Roots.Remove(go);
                MarkDestroyed(go.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Deactivate(c);
                if (c is Behaviour b && b.m_Awoken)
                {
                    Send(b, "OnDestroy");
                }
                c.gameObject.m_Components.Remove(c);
                Forget(c);
            }
            else if (!(obj is Component))
            {
                obj.m_Destroyed = true;
            }
        }

        static void MarkDestroyed(Transform t)
        {
            foreach (Transform child in t.m_Children.ToArray())
            {
                MarkDestroyed(child);
            }
            foreach (Component c in t.gameObject.m_Components.ToArray())
            {
                if (c is Behaviour b && b.m_Awoken)
                {
                    Send(b, "OnDestroy");
                }
                Forget(c);
            }
            t.gameObject.m_Destroyed = true;
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Remove(mb);
                StopCoroutines(mb);
            }
            if (c is Behaviour b)
            {
                s_PendingStart.Remove(b);
            }
        }

        static void ProcessDestroyQueue()
        {
            for (int i = 0; i < s_DestroyQueue.Count; i++)
            {
                if (s_DestroyQueue[i].Value <= Time.time)
                {
                    Object obj = s_DestroyQueue[i].Key;
                    s_DestroyQueue.RemoveAt(i--);
                    DestroyNow(obj);
                }
            }
        }
        #endregion

        /// <summary>
        /// Runs one frame of dt seconds: Start for new behaviours, FixedUpdate, Update,
        /// coroutines, LateUpdate, then the destruction due at the end of the frame.
        /// </summary>
        public static void RunFrame(float dt)
        {
            Time.Advance(dt);
            foreach (Behaviour b in s_PendingStart.ToArray())
            {
                if (b.isActiveAndEnabled && !b.m_Started)
                {
                    b.m_Started = true;
                    s_PendingStart.Remove(b);
                    Send(b, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame, whatever dt is; Unity runs it zero or more
            // times per frame, at its fixed timestep.
            CallAll("FixedUpdate");
            CallAll("Update");
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                // A coroutine whose owner has enabled set to false is held here until it is
                // enabled again, while Unity keeps stepping coroutines of a disabled behaviour on
                // an active GameObject.
                if (s_Coroutines.Contains(co) && co.m_Owner.isActiveAndEnabled && !Waiting(co))
                {
                    Step(co);
                }
            }
            CallAll("LateUpdate");
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Send(b, message);
                }
            }
        }

        /// <summary>
        /// Sends OnApplicationPause(paused) to every live behaviour.
        /// </summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.isActiveAndEnabled)
                {
                    Send(b, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>
        /// Sends OnApplicationQuit to every live behaviour.
        /// </summary>
        public static void SendApplicationQuit()
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed)
                {
                    Send(b, "OnApplicationQuit");
                }
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public virtual bool isDone { get; internal set; }
    }
}
