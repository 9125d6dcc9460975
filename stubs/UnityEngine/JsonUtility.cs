// Stand-in for Unity's JsonUtility (headless): Unity's field rules (public or [SerializeField], not static or
// readonly, serializable field types only, no properties) over Newtonsoft.Json; missing keys keep their value.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// With NullValueHandling.Ignore, null fields are left out of the output here, whereas
        /// Unity writes them with default values.
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
            { ContractResolver = new UnityContractResolver(), NullValueHandling = NullValueHandling.Ignore };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var chain = new Stack<Type>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Push(t);
                var list = new List<MemberInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType, false))
                            list.Add(f);
                return list;
            }

            static bool Serializable(Type t, bool element)
            {
                if (t.IsPrimitive || t == typeof(string) || t.IsEnum) return true;
                if (!element && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), true);
                if (!element && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], true);
                return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                    && !(t.Namespace ?? "").StartsWith("System");
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                if (p.PropertyType.IsArray || p.PropertyType.IsGenericType) p.ObjectCreationHandling = ObjectCreationHandling.Replace;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var c = base.CreateObjectContract(type);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                {
                    c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                if (c.DefaultCreator == null && !type.IsValueType) c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(type);
                return c;
            }
        }
    }
}
