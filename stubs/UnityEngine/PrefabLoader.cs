// Stand-in for Unity's prefab assets: builds a GameObject template (not live) from an XML description in Resources.
// A UnityEvent field's attribute lists its persistent calls as `path:Component.Method`, separated by ';'
// (e.g. <Component type="Button" onClick=".:CollectionDropItemUIController.Grab" />).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file, string name)
        {
            var pending = new List<KeyValuePair<Component, XAttribute>>();
            GameObject root;
            EngineLoop.templateDepth++;
            try
            {
                root = Build(XDocument.Load(file).Root, null, pending, file);
                if (root.name == null) root.name = name;
                foreach (var p in pending)
                {
                    try { Assign(p.Key, p.Value, root, file); }
                    catch (Exception ex) { Debug.LogError(file + ": " + p.Key.GetType().Name + "." + p.Value.Name.LocalName + ": " + (ex.InnerException ?? ex).Message); }
                }
            }
            finally
            {
                EngineLoop.templateDepth--;
            }
            return root;
        }

        static GameObject Build(XElement e, Transform parent, List<KeyValuePair<Component, XAttribute>> pending, string file)
        {
            GameObject go;
            if (e.Name.LocalName == "Prefab")
            {
                var template = Resources.Load((string)e.Attribute("res"), typeof(GameObject)) as GameObject;
                if (template == null) throw new Exception(file + ": no prefab " + (string)e.Attribute("res"));
                go = Cloner.CopyTree(template, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            }
            else go = new GameObject((string)e.Attribute("name"));
            if (e.Attribute("name") != null) go.name = (string)e.Attribute("name");
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var a in e.Attributes())
            {
                var v = a.Value;
                switch (a.Name.LocalName)
                {
                    case "active": go.activeFlag = bool.Parse(v); break;
                    case "layer": go.layer = int.Parse(v, CultureInfo.InvariantCulture); break;
                    case "tag": go.tag = v; break;
                    case "position": go.transform.localPosition = (Vector3)Parse(v, typeof(Vector3), null, file); break;
                    case "scale": go.transform.localScale = (Vector3)Parse(v, typeof(Vector3), null, file); break;
                    case "rotation": go.transform.localEulerAngles = (Vector3)Parse(v, typeof(Vector3), null, file); break;
                }
            }
            foreach (var child in e.Elements())
            {
                if (child.Name.LocalName == "Component")
                {
                    var type = FindType((string)child.Attribute("type"));
                    if (type == null)
                    {
                        Debug.LogError(file + ": unknown component type " + (string)child.Attribute("type"));
                        continue;
                    }
                    var c = go.GetComponent(type) is Transform t && type.IsInstanceOfType(t) ? t : go.AddComponent(type);
                    foreach (var a in child.Attributes())
                        if (a.Name.LocalName != "type") pending.Add(new KeyValuePair<Component, XAttribute>(c, a));
                }
                else Build(child, go.transform, pending, file);
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types; }
                foreach (var t in all)
                    if (t != null && (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                if (found != null) break;
            }
            types[name] = found;
            return found;
        }

        /// <summary>
        /// Any field, public or private, and any writable property on the component's type or a
        /// base type can be set here. Unity's prefab data fills only public or [SerializeField]
        /// fields and never properties. A name that matches nothing throws, and Load logs that and
        /// goes on with the next attribute.
        /// </summary>
        static void Assign(Component c, XAttribute a, GameObject root, string file)
        {
            var name = a.Name.LocalName;
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(c, Parse(a.Value, f.FieldType, root, file)); return; }
                var p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(c, Parse(a.Value, p.PropertyType, root, file)); return; }
            }
            throw new Exception("no such field");
        }

        static object Parse(string v, Type type, GameObject root, string file)
        {
            if (type == typeof(string)) return v;
            if (type.IsEnum) return Enum.Parse(type, v.Replace('|', ','), true);
            if (type.IsPrimitive) return Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (var item in v.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) list.Add(Parse(item.Trim(), et, root, file));
                if (!type.IsArray) return list;
                var arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (v.StartsWith("res:")) return Resources.Load(v.Substring(4), type);
                var t = v == "." ? root.transform : root.transform.Find(v.StartsWith("./") ? v.Substring(2) : v);
                if (t == null) throw new Exception(file + ": no object " + v);
                if (type == typeof(GameObject)) return t.gameObject;
                var c = t.gameObject.GetComponent(type);
                if (c == null) throw new Exception(file + ": " + v + " has no " + type.Name);
                return c;
            }
            if (typeof(Events.UnityEvent).IsAssignableFrom(type))
            {
                var ev = (Events.UnityEvent)Activator.CreateInstance(type);
                foreach (var call in v.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int colon = call.LastIndexOf(':'), dot = call.LastIndexOf('.');
                    var target = (Object)Parse(call.Substring(0, colon).Trim(), FindType(call.Substring(colon + 1, dot - colon - 1)), root, file);
                    // Each persistent call keeps only a target and a method name, so the listener
                    // gets no fixed argument. Unity's persistent calls can also carry an int,
                    // float, string, bool or object argument.
                    ev.persistentCalls.Add(new Events.PersistentCall { target = target, methodName = call.Substring(dot + 1) });
                }
                return ev;
            }
            if (type.IsValueType)
            {
                var parts = v.Split(',');
                foreach (var ctor in type.GetConstructors())
                {
                    var ps = ctor.GetParameters();
                    if (ps.Length != parts.Length) continue;
                    var args = new object[ps.Length];
                    for (int i = 0; i < ps.Length; i++) args[i] = Convert.ChangeType(parts[i].Trim(), ps[i].ParameterType, CultureInfo.InvariantCulture);
                    return ctor.Invoke(args);
                }
            }
            throw new Exception(file + ": can't parse '" + v + "' as " + type.Name);
        }
    }
}
