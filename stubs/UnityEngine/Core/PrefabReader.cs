// Stand-in for Unity's prefab assets (UnityEngine internals): reads the plain-text prefab format described in Resources.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Builds a prefab asset (an inactive hierarchy outside the scene) from a .prefab text file.
    /// </summary>
    internal static class PrefabReader
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Read(string file, string rootName)
        {
            GameObject root = new GameObject(rootName, true);
            foreach (string line in File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                int colon = line.IndexOf(':');
                string path = line.Substring(0, colon).Trim();
                GameObject g = root;
                foreach (string part in path == "." ? new string[0] : path.Split('/'))
                {
                    Transform child = g.tr.Find(part);
                    if (child == null)
                    {
                        child = new GameObject(part, true).tr;
                        child.SetParent(g.tr, false);
                    }
                    g = child.go;
                }
                string rest = line.Substring(colon + 1).Trim();
                int equals = rest.IndexOf('=');
                if (equals < 0)
                {
                    foreach (string item in rest.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
                    {
                        g.selfActive &= item != "inactive";
                        if (item != "inactive")
                        {
                            g.AddComponent(FindType(item));
                        }
                    }
                    continue;
                }
                string[] member = rest.Substring(0, equals).Trim().Split('.');
                Component c = g.GetComponent(FindType(member[0])) ?? throw new FormatException("Prefab: no " + member[0] + " on '" + path + "'");
                Assign(c, member[1], rest.Substring(equals + 1).Trim(), root);
            }
            return root;
        }

        /// <summary>The component type with that full or short name in any loaded assembly.</summary>
        private static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out Type found))
            {
                // Unlike Unity, which links a prefab's scripts by asset GUID and shows a missing
                // script when one can't be found, this stub matches the type by full or short name
                // across all loaded assemblies. Two Component types with the same short name
                // resolve to whichever comes first. The result is cached in types, and a name that
                // matches nothing throws FormatException.
                found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
                    .FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t))
                    ?? throw new FormatException("Prefab: unknown component type '" + name + "'");
                types[name] = found;
            }
            return found;
        }

        private static IEnumerable<Type> Types(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static void Assign(Component c, string member, string text, GameObject root)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, Members);
                PropertyInfo p = t.GetProperty(member, Members);
                if (f != null || p != null)
                {
                    object value = Parse(text, f?.FieldType ?? p.PropertyType, root);
                    if (f != null)
                    {
                        f.SetValue(c, value);
                    }
                    else
                    {
                        p.SetValue(c, value);
                    }
                    return;
                }
            }
            throw new FormatException("Prefab: " + c.GetType().Name + " has no member '" + member + "'");
        }

        private static object Parse(string text, Type type, GameObject root)
        {
            bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || list)
            {
                Type element = list ? type.GetGenericArguments()[0] : type.GetElementType();
                object[] items = SplitTop(text).Select(s => Parse(s, element, root)).ToArray();
                IList result = list ? (IList)Activator.CreateInstance(type) : Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    if (list)
                    {
                        result.Add(items[i]);
                    }
                    else
                    {
                        result[i] = items[i];
                    }
                }
                return result;
            }
            if (text.StartsWith("@"))
            {
                string path = text.Substring(1);
                // Unlike Unity, where a serialized field may point at other assets as well as at
                // objects inside the prefab, a reference here can only name an object of this
                // prefab by its path, and a path that isn't found throws.
                GameObject g = path == "." ? root : root.tr.Find(path)?.go ?? throw new FormatException("Prefab: no object at '" + path + "'");
                return type == typeof(GameObject) ? g : (object)g.GetComponent(type);
            }
            if (type == typeof(string))
            {
                return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (!text.StartsWith("("))
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            object value = Activator.CreateInstance(type);
            string[] numbers = text.Trim('(', ')').Split(',');
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < numbers.Length; i++)
            {
                fields[i].SetValue(value, Convert.ChangeType(numbers[i].Trim(), fields[i].FieldType, CultureInfo.InvariantCulture));
            }
            return value;
        }

        /// <summary>Splits on commas outside parentheses and quotes.</summary>
        private static IEnumerable<string> SplitTop(string text)
        {
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || (text[i] == ',' && depth == 0 && !quoted))
                {
                    yield return text.Substring(start, i - start).Trim();
                    start = i + 1;
                }
                else
                {
                    quoted ^= text[i] == '"';
                    depth += quoted ? 0 : text[i] == '(' ? 1 : text[i] == ')' ? -1 : 0;
                }
            }
        }
    }
}
