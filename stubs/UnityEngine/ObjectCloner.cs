// Stand-in for Unity's Instantiate: a deep clone of a GameObject tree whose serialized fields are
// copied, with references inside the cloned tree pointing at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>
        /// Creates the clone without parent and without message calls; map receives every
        /// source object with its clone.
        /// </summary>
        public static GameObject CloneTree(GameObject source, bool asAsset, Dictionary<Object, Object> map)
        {
            GameObject clone = CreateTree(source, asAsset, map);
            foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            return clone;
        }

        static GameObject CreateTree(GameObject source, bool asAsset, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(source.name, asAsset, source.transform is RectTransform);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = clone;
            map[source.transform] = clone.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = clone;
                clone.m_Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childClone = CreateTree(child.gameObject, asAsset, map);
                childClone.transform.m_Parent = clone.transform;
                clone.transform.m_Children.Add(childClone.transform);
            }
            return clone;
        }

        /// <summary>
        /// The fields Unity serializes: public or [SerializeField], not static, readonly or
        /// [NonSerialized], from the component's class up to Component.
        /// </summary>
        public static List<FieldInfo> SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out List<FieldInfo> list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized)
                    {
                        continue;
                    }
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            s_Fields[type] = list;
            return list;
        }

        static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && !t.IsGenericType) || typeof(Object).IsAssignableFrom(t);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return IsPlain(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsPlain(t.GetGenericArguments()[0]);
            }
            return IsPlain(t);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && !(o is null) && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            return value;
        }

        static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                object value = f.GetValue(source);
                if (value is Array array)
                {
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(Remap(array.GetValue(i), map), i);
                    }
                    value = copy;
                }
                else if (value is IList list && f.FieldType.IsGenericType)
                {
                    var copy = (IList)Activator.CreateInstance(f.FieldType);
                    foreach (object item in list)
                    {
                        copy.Add(Remap(item, map));
                    }
                    value = copy;
                }
                else
                {
                    value = Remap(value, map);
                }
                f.SetValue(target, value);
            }
        }
    }
}
