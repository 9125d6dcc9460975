// Stand-in for Unity's Resources (headless, nothing drawn): prefab handles registered with Engine.RegisterPrefab,
// sprite sheets from Engine.RegisterSheet, blank placeholder assets named after their path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            if (Engine.prefabs.TryGetValue(path, out var handle)) return t.IsInstanceOfType(handle) ? handle : null;
            if (cache.TryGetValue((path, t), out var o)) return o;
            // Unity gives null for a path with no asset, but here such a type gets a blank
            // instance named after the path.
            if (!t.IsAbstract && typeof(Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
            {
                o = (Object)Activator.CreateInstance(t, true);
                o.name = path;
            }
            return cache[(path, t)] = o;
        }

        public static T[] LoadAll<T>(string path) where T : Object =>
            typeof(T).IsAssignableFrom(typeof(Sprite)) && Engine.sheets.TryGetValue(path, out var s) ? s.Cast<T>().ToArray() : new T[0];
    }
}
