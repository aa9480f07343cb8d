// Stand-in for what a Unity scene or prefab file holds: fills the serialized fields the builder left null, and copies
// serialized fields for Instantiate with references inside the copied tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneData
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static FieldInfo[] SerializedFields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            fields = list.ToArray();
            s_Fields[type] = fields;
            return fields;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]) || typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0]);
            return IsGroup(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
        }

        static bool IsGroup(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static void Fill(GameObject go)
        {
            foreach (Component c in go.m_Components.ToList())
            {
                if (c.GetType().Assembly != typeof(Object).Assembly) Fill(c, c, 0);
            }
        }

        static void Fill(object holder, Component owner, int depth)
        {
            if (depth > 6) return;
            foreach (FieldInfo f in SerializedFields(holder.GetType()))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(holder);
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (ReferenceEquals(value, null)) f.SetValue(holder, Make(ft, f.Name, owner));
                }
                else if (ft == typeof(string))
                {
                    if (value == null) f.SetValue(holder, "");
                }
                else if (ft.IsArray)
                {
                    if (value == null) f.SetValue(holder, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (IsGroup(ft.GetElementType())) FillElements((IList)value, ft.GetElementType(), owner, depth);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (value == null) f.SetValue(holder, Activator.CreateInstance(ft));
                    else if (IsGroup(ft.GetGenericArguments()[0])) FillElements((IList)value, ft.GetGenericArguments()[0], owner, depth);
                }
                else if (IsGroup(ft))
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(ft, true);
                        f.SetValue(holder, value);
                    }
                    Fill(value, owner, depth + 1);
                }
            }
        }

        static void FillElements(IList list, Type element, Component owner, int depth)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == null) list[i] = Activator.CreateInstance(element, true);
                Fill(list[i], owner, depth + 1);
            }
        }

        /// <summary>
        /// Unity leaves an unassigned object reference null. Here, a GameObject field gets a new
        /// inactive child of the owner, and a built-in component field gets a new child carrying
        /// that component. A script component field gets the first live instance found, or null
        /// inside a prefab, and an asset field gets a fresh instance named after the field.
        /// </summary>
        static Object Make(Type type, string name, Component owner)
        {
            if (type == typeof(GameObject))
            {
                var go = new GameObject(name);
                go.m_ActiveSelf = false;
                go.transform.SetParentSilently(owner.transform);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.Assembly == typeof(Object).Assembly)
                {
                    if (type.IsAbstract) return null;
                    var go = new GameObject(name);
                    go.transform.SetParentSilently(owner.transform);
                    return go.AddComponent(type);
                }
                if (owner.gameObject.IsPrefab) return null;
                return EngineHost.LiveObjects().SelectMany(g => g.m_Components).FirstOrDefault(type.IsInstanceOfType);
            }
            if (type.IsAbstract || type == typeof(Object)) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            CopyFields(from, to, map, 0);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, Remap(f.GetValue(from), map, depth));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                // Delegates are rebuilt with their target remapped to its copy, and a closure
                // object is cloned with its captured Unity objects remapped. In Unity, listeners
                // added at run time are not serialized, so an Instantiate copy would not carry
                // them.
                case Delegate d when d.Target != null && !d.Method.IsStatic:
                    object target = Remap(d.Target, map, depth);
                    if (ReferenceEquals(target, d.Target) && !(d.Target is Object))
                    {
                        target = s_MemberwiseClone.Invoke(d.Target, null);
                        foreach (FieldInfo f in d.Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        {
                            if (f.GetValue(d.Target) is Object captured) f.SetValue(target, Remap(captured, map, depth));
                        }
                    }
                    return Delegate.CreateDelegate(d.GetType(), target, d.Method);
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map, depth), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in l) list.Add(Remap(item, map, depth));
                    return list;
            }
            if (depth < 6 && IsGroup(value.GetType()))
            {
                object copy = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
