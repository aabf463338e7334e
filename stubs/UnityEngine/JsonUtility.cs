// Stand-in for UnityEngine.JsonUtility (Unity engine), handing on to Newtonsoft.Json with Unity's rules:
// the serialized fields (public or [SerializeField]) are written and read, properties are not.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, s_settings);
        }

        public static T FromJson<T>(string json)
        {
            // Malformed JSON throws Newtonsoft's JsonReaderException here, whereas Unity's
            // JsonUtility.FromJson throws an ArgumentException.
            return JsonConvert.DeserializeObject<T>(json, s_settings);
        }

        class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Cloner.SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}
