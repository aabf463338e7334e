// Stand-in for the serializer of Save Game Pro (BayatGames.SaveGamePro.Serialization): values become JSON the way Unity
// serializes them. Numbers, strings and booleans are JSON values; enums are their names (a saved name also
// loads as the enum); lists and arrays are arrays; dictionaries are objects (simple keys) or [key, value]
// pairs; structs and classes are objects of their serialized fields (public or [SerializeField]), not
// properties. A component is written by the project's SaveGameType for its type (found by reflection), else
// as its serialized fields. A GameObject is { "name": ..., "components": [ { "type": ..., "properties":
// { ... } } ] } with its components but the Transform. Inside a component's fields, references to
// other Unity objects are their Resources path when they are loaded assets, else null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using BayatGames.SaveGamePro.Serialization.Types;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Object = UnityEngine.Object;

namespace BayatGames.SaveGamePro.Serialization
{
    internal static class SaveGameJson
    {
        static Dictionary<Type, SaveGameType> s_types;
        static int s_assemblyCount;

        // ---- writing ----

        /// <summary>The JSON of a value; inUnityObject when it is a field of a Unity object.</summary>
        internal static JToken Write(object value, bool inUnityObject)
        {
            switch (value)
            {
                case null:
                    return JValue.CreateNull();
                case Enum e:
                    return new JValue(e.ToString());
                case string _:
                case decimal _:
                    return new JValue(value);
                case GameObject go when !inUnityObject:
                    return WriteGameObject(go);
                case Component c when !inUnityObject:
                    return WriteComponent(c, Custom(c.GetType()));
                case Object o:
                    string path = o == null ? null : Assets.PathOf(o);
                    return path == null ? JValue.CreateNull() : new JValue(path);
                case IDictionary dictionary:
                    return WriteDictionary(dictionary, inUnityObject);
                case IEnumerable list:
                    return new JArray(list.Cast<object>().Select(item => Write(item, inUnityObject)));
            }
            if (value.GetType().IsPrimitive) return new JValue(value);
            return WriteFields(value, inUnityObject);
        }

        static JObject WriteFields(object value, bool inUnityObject)
        {
            var json = new JObject();
            foreach (FieldInfo f in Cloner.SerializedFields(value.GetType()))
            {
                json[f.Name] = Write(f.GetValue(value), inUnityObject);
            }
            return json;
        }

        static JToken WriteDictionary(IDictionary dictionary, bool inUnityObject)
        {
            Type[] args = dictionary.GetType().IsGenericType ? dictionary.GetType().GetGenericArguments() : new[] { typeof(object), typeof(object) };
            if (IsSimple(args[0]))
            {
                var json = new JObject();
                foreach (DictionaryEntry e in dictionary) json[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = Write(e.Value, inUnityObject);
                return json;
            }
            var pairs = new JArray();
            foreach (DictionaryEntry e in dictionary) pairs.Add(new JArray(Write(e.Key, inUnityObject), Write(e.Value, inUnityObject)));
            return pairs;
        }

        static bool IsSimple(Type type)
        {
            return type == typeof(string) || type.IsEnum || type.IsPrimitive || type == typeof(decimal);
        }

        static JObject WriteGameObject(GameObject go)
        {
            var components = new JArray();
            foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform)))
            {
                components.Add(new JObject { ["type"] = c.GetType().FullName, ["properties"] = WriteComponent(c, Custom(c.GetType())) });
            }
            return new JObject { ["name"] = go.name, ["components"] = components };
        }

        static JObject WriteComponent(Component c, SaveGameType custom)
        {
            if (custom == null) return WriteFields(c, true);
            var writer = new Writer();
            custom.Write(c, writer);
            return writer.json;
        }

        // ---- reading ----

        /// <summary>A new value of the given type from its JSON.</summary>
        internal static object Read(JToken token, Type type)
        {
            if (token == null || token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            Type nullable = Nullable.GetUnderlyingType(type);
            if (nullable != null) return Read(token, nullable);
            if (type.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (long)token);
            if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)) return token.ToObject(type);
            if (type == typeof(GameObject) && token is JObject gameObject) return ReadGameObject(gameObject);
            if (typeof(Component).IsAssignableFrom(type) && token is JObject component) return ReadComponent(component, type);
            if (typeof(Object).IsAssignableFrom(type)) return Assets.Convert(token, type);
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                var items = token.Select(t => Read(t, element)).ToList();
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            object value = Cloner.New(type);
            ReadInto(token, value);
            return value;
        }

        /// <summary>Fills an existing object from its JSON: fields that were saved are set, collections refilled.</summary>
        internal static void ReadInto(JToken token, object target)
        {
            switch (target)
            {
                case null:
                    return;
                case IDictionary dictionary:
                    Type[] args = target.GetType().GetGenericArguments();
                    dictionary.Clear();
                    if (token is JObject json)
                    {
                        foreach (JProperty p in json.Properties()) dictionary[Key(p.Name, args[0])] = Read(p.Value, args[1]);
                    }
                    else
                    {
                        foreach (JArray pair in token.Cast<JArray>()) dictionary[Read(pair[0], args[0])] = Read(pair[1], args[1]);
                    }
                    return;
                case IList list when !(target is Array):
                    Type element = target.GetType().GetGenericArguments().FirstOrDefault() ?? typeof(object);
                    list.Clear();
                    foreach (JToken item in token) list.Add(Read(item, element));
                    return;
                case Component c when Custom(c.GetType()) is SaveGameType custom:
                    custom.ReadInto(c, new Reader((JObject)token));
                    return;
            }
            if (!(token is JObject fields)) return;
            FieldInfo[] serialized = Cloner.SerializedFields(target.GetType()).ToArray();
            foreach (JProperty p in fields.Properties())
            {
                FieldInfo f = serialized.FirstOrDefault(s => s.Name == p.Name);
                f?.SetValue(target, Read(p.Value, f.FieldType));
            }
        }

        static object Key(string key, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, key);
            return type == typeof(string) ? key : Convert.ChangeType(key, type, CultureInfo.InvariantCulture);
        }

        static GameObject ReadGameObject(JObject json)
        {
            GameObject go = null;
            foreach (JObject entry in (json["components"] as JArray ?? new JArray()).Cast<JObject>())
            {
                Type type = Assets.FindType((string)entry["type"]);
                if (type == null) continue;
                SaveGameType custom = Custom(type);
                var reader = new Reader((JObject)entry["properties"]);
                if (go == null && custom != null)
                {
                    go = ((Component)custom.Read(reader)).gameObject;
                    continue;
                }
                go = go ?? new GameObject();
                Component c = go.GetComponent(type) ?? go.AddComponentInternal(type, true);
                if (custom != null)
                {
                    custom.ReadInto(c, reader);
                }
                else
                {
                    ReadInto(entry["properties"], c);
                }
            }
            go = go ?? new GameObject();
            go.name = (string)json["name"] ?? go.name;
            return go;
        }

        static Component ReadComponent(JObject json, Type type)
        {
            SaveGameType custom = Custom(type);
            if (custom != null) return (Component)custom.Read(new Reader(json));
            Component c = new GameObject(type.Name).AddComponentInternal(type, true);
            ReadInto(json, c);
            return c;
        }

        // ---- the project's custom serializers ----

        /// <summary>The SaveGameType for a component type or its nearest base type, or null.</summary>
        static SaveGameType Custom(Type type)
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            if (s_types == null || s_assemblyCount != assemblies.Length)
            {
                s_assemblyCount = assemblies.Length;
                s_types = new Dictionary<Type, SaveGameType>();
                string stubs = typeof(SaveGameType).Assembly.GetName().Name;
                foreach (Assembly a in assemblies.Where(a => !a.IsDynamic && (a == typeof(SaveGameType).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == stubs))))
                {
                    foreach (Type t in LoadableTypes(a).Where(t => typeof(SaveGameType).IsAssignableFrom(t) && !t.IsAbstract))
                    {
                        var instance = (SaveGameType)Activator.CreateInstance(t);
                        s_types[instance.AssociatedType] = instance;
                    }
                }
            }
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                if (s_types.TryGetValue(t, out SaveGameType custom)) return custom;
            }
            return null;
        }

        static IEnumerable<Type> LoadableTypes(Assembly assembly)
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

        sealed class Writer : ISaveGameWriter
        {
            internal readonly JObject json = new JObject();

            public void WriteProperty<T>(string identifier, T value)
            {
                json[identifier] = Write(value, false);
            }
        }

        sealed class Reader : ISaveGameReader
        {
            readonly JObject m_json;
            JToken m_current;

            internal Reader(JObject json)
            {
                m_json = json ?? new JObject();
            }

            public IEnumerable<string> Properties
            {
                get
                {
                    foreach (JProperty p in m_json.Properties().ToList())
                    {
                        m_current = p.Value;
                        yield return p.Name;
                    }
                }
            }

            public T ReadProperty<T>()
            {
                return (T)Read(m_current, typeof(T));
            }

            public void ReadIntoProperty<T>(T value)
            {
                ReadInto(m_current, value);
            }
        }
    }
}
