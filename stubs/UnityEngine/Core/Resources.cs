// Stand-in for Unity's Resources (UnityEngine): loads assets from the Resources folder beside the program.
//
// Resources.Load(path) looks for Resources/<path>.<extension>:
//   .xml .json .txt .bytes -> TextAsset with the file's text.
//   .prefab                -> GameObject prefab in the text format below: an inactive asset outside the scene
//                             (no Awake); Object.Instantiate makes live clones.
//   any other file         -> a blank placeholder of the asked type (Sprite, Texture2D, Material, AudioClip, a
//                             ScriptableObject-like game type such as SpriteHolder...), named after the file.
// Nothing found gives null. Assets are cached: loading a path twice gives the same object.
//
// Prefab format: one statement per line; blank lines and lines starting with # are ignored.
//   <path>: <Type>, <Type>, ...        adds components (by full or short type name, from any loaded assembly) to the
//                                      object at <path>; the word "inactive" in the list deactivates the object.
//   <path>: <Type>.<member> = <value>  sets a field or property of that object's first <Type> component.
// <path> is "." for the root (named after the file) or a child path such as "Panel/Title"; missing objects on the
// way are created, in order of first mention. Listing RectTransform turns the object's Transform into one.
// Values: @<path> is an object of the prefab (the GameObject, or its component of the member's type); "text" or
// bare text for strings; numbers, true/false and enum names as written; (x, y, z) fills a struct's public fields in
// order (Vector2, Vector3, Color...); arrays and lists take comma-separated items.
// Example:
//   .: RectTransform, Canvas, MessageEvent
//   Panel: RectTransform, Image
//   Panel: RectTransform.sizeDelta = (400, 300)
//   Panel/Title: Text
//   Panel/Title: Text.text = "Hello"
//   .: MessageEvent.title = @Panel/Title
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path (no extension) from the Resources folder beside the program; see the file header.
    /// </summary>
    public sealed class Resources
    {
        private static readonly string[] TextExtensions = { ".xml", ".json", ".txt", ".bytes" };
        private static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        /// <summary>A prefab as GameObject or a text file as TextAsset, or null.</summary>
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>The asset at the path as the type, or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>The asset at the path as the type, or null.</summary>
        public static Object Load(string path, Type type)
        {
            if (!cache.TryGetValue((path, type), out Object asset) || asset == null)
            {
                asset = Find(path, type);
                cache[(path, type)] = asset;
            }
            return asset;
        }

        private static Object Find(string path, Type type)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(file);
            string name = Path.GetFileName(file);
            string[] files = Directory.Exists(dir)
                ? Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).ToArray()
                : new string[0];
            string prefab = files.FirstOrDefault(f => f.EndsWith(".prefab"));
            string text = files.FirstOrDefault(f => TextExtensions.Contains(Path.GetExtension(f)));
            bool component = typeof(Component).IsAssignableFrom(type);
            if (prefab != null && type == typeof(GameObject))
            {
                return PrefabReader.Read(prefab, name);
            }
            if (prefab != null && (type == typeof(Object) || component))
            {
                GameObject g = (GameObject)Load(path, typeof(GameObject));
                return type == typeof(Object) ? g : g.GetComponent(type);
            }
            if (text != null && type.IsAssignableFrom(typeof(TextAsset)))
            {
                return new TextAsset(File.ReadAllText(text)) { name = name };
            }
            if (files.Length == 0 || component || type.IsAbstract || type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset))
            {
                return null;
            }
            bool plain = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            Object placeholder = (Object)(plain ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
            placeholder.name = name;
            // A placeholder asset that holds art (such as SpriteHolder) holds a blank sprite.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.FieldType == typeof(Sprite) && field.GetValue(placeholder) == null)
                {
                    field.SetValue(placeholder, new Sprite { name = name });
                }
            }
            return placeholder;
        }

        internal static void ClearCache() { cache.Clear(); }
    }
}
