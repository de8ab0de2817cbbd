// Stand-in for Unity's serializer as Instantiate and new components use it: a deep clone of a
// GameObject tree copies the serialized fields, with references inside the cloned tree pointing at
// the clones; a new component's serialized strings, lists and arrays start empty.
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
                map[c] = NewComponent(c.GetType(), clone);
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
        /// A new component on go. As Unity's serializer does, its serialized strings, lists and
        /// arrays start empty rather than null.
        /// </summary>
        public static Component NewComponent(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (f.GetValue(c) != null)
                {
                    continue;
                }
                if (f.FieldType == typeof(string))
                {
                    f.SetValue(c, "");
                }
                else if (f.FieldType.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
                else if (f.FieldType.IsGenericType)
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            return c;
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
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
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

        /// <summary>
        /// Counts every non-generic value type as plain, and no class other than string and Object
        /// subclasses. Unity instead needs [Serializable] on a custom struct, serializes
        /// [Serializable] plain classes as nested data, and skips types such as decimal, none of
        /// which this stub follows.
        /// </summary>
        static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && !t.IsGenericType) || typeof(Object).IsAssignableFrom(t);
        }

        static bool IsSerializable(Type t)
        {
            // Arrays of any rank pass this test here, whereas Unity serializes only
            // one-dimensional arrays.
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
