// Stand-in for Qarth's singletons: TSingleton for plain classes, TMonoSingleton for components
// created on first access (under the hierarchy path the attribute names, if any).
using System;
using System.Reflection;
using UnityEngine;

namespace Qarth
{
    public interface ISingleton
    {
        void OnSingletonInit();
    }

    public abstract class TSingleton<T> : ISingleton where T : TSingleton<T>
    {
        static T s_Instance;

        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = (T)Activator.CreateInstance(typeof(T), true);
                    s_Instance.OnSingletonInit();
                }
                return s_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TMonoSingletonAttribute : Attribute
    {
        public readonly string path;

        public TMonoSingletonAttribute(string path)
        {
            this.path = path;
        }
    }

    public abstract class TMonoSingleton<T> : MonoBehaviour, ISingleton where T : TMonoSingleton<T>
    {
        static T s_Instance;

        /// <summary>
        /// The component is added while its object is inactive, so its Awake runs after S holds it.
        /// </summary>
        public static T S
        {
            get
            {
                if (s_Instance == null)
                {
                    var attr = typeof(T).GetCustomAttribute<TMonoSingletonAttribute>();
                    string[] names = (attr != null ? attr.path : typeof(T).Name).Split('/');
                    Transform parent = null;
                    GameObject go = null;
                    bool created = false;
                    foreach (string n in names)
                    {
                        Transform found = parent != null ? parent.Find(n) : GameObject.Find(n)?.transform;
                        created = found == null;
                        go = created ? new GameObject(n) : found.gameObject;
                        if (created && parent != null)
                        {
                            go.transform.SetParent(parent, false);
                        }
                        parent = go.transform;
                    }
                    go.SetActive(!created);
                    s_Instance = go.AddComponent<T>();
                    s_Instance.OnSingletonInit();
                    go.SetActive(true);
                }
                return s_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }
}
