// Stand-in for Unity's object copying behind Instantiate: copies a GameObject tree and its components' serialized
// fields (public or [SerializeField]; every field of a stand-in class), re-pointing references inside the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly stubs = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = original.Copy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            MakeLive(root);
            if (root.activeInHierarchy) EngineLoop.HierarchyChanged(root, false);
            return (Object)map[original];
        }

        internal static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            EngineLoop.templateDepth++;
            try
            {
                var root = CopyObjects(src, null, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map, 0);
                return root;
            }
            finally
            {
                EngineLoop.templateDepth--;
            }
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.activeFlag = src.activeFlag;
            go.layer = src.layer;
            go.tag = src.tag;
            go.isStatic = src.isStatic;
            map[src] = go;
            var st = src.transform;
            if (st.GetType() != typeof(Transform)) go.AddComponent(st.GetType());
            map[st] = go.transform;
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            if (st.GetType() != typeof(Transform)) CopyFields(st, go.transform, map, 0);
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                map[c] = copy;
            }
            foreach (var child in st.children)
                if (!child.destroyed) CopyObjects(child.gameObject, go.transform, map);
            return go;
        }

        static void MakeLive(GameObject go)
        {
            go.isTemplate = false;
            EngineLoop.Register(go);
            foreach (var t in go.transform.children) MakeLive(t.gameObject);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && t.Assembly != stubs && !IsSerializeField(f)) continue;
                    var v = CopyValue(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static bool IsSerializeField(FieldInfo f)
        {
            foreach (var a in f.GetCustomAttributes(false))
                if (a.GetType().Name == "SerializeField") return true;
            return false;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy here. Unity's serializer instead gives a null
            // field of a [Serializable] plain class a new default instance on Instantiate.
            if (v == null) return null;
            object mapped;
            if (v is Object o) return map.TryGetValue(o, out mapped) ? mapped : o;
            var type = v.GetType();
            if (type.IsValueType || v is string) return v;
            if (v is Delegate || depth > 7) return Skip;
            // The map holds one copy for each source object, so two fields that point to the same
            // plain object still share its copy here. Unity serializes such objects inline, so
            // each field gets its own copy unless it is marked [SerializeReference].
            if (map.TryGetValue(v, out mapped)) return mapped;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++)
                {
                    var e = CopyValue(arr.GetValue(i), map, depth + 1);
                    copy.SetValue(e == Skip ? arr.GetValue(i) : e, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[v] = copy;
                foreach (var item in (IList)v)
                {
                    var e = CopyValue(item, map, depth + 1);
                    copy.Add(e == Skip ? item : e);
                }
                return copy;
            }
            if (!type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != stubs) return Skip;
            if (type.Assembly == typeof(object).Assembly || (type.Namespace ?? "").StartsWith("System")) return Skip;
            object inst;
            try
            {
                inst = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                inst = RuntimeHelpers.GetUninitializedObject(type);
            }
            map[v] = inst;
            CopyFields(v, inst, map, depth + 1);
            return inst;
        }
    }
}
