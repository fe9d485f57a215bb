// Stand-in for JsonUtility (public and [SerializeField] fields, through Newtonsoft.Json) and Resources (JSON asset
// files copied beside the build under Resources/, each naming its type, plus assets the host registers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>Unity's rules: fields only, public or [SerializeField], not [NonSerialized]; an engine object
        /// is written as its name and read back as a Resources path.</summary>
        sealed class FieldResolver : DefaultContractResolver
        {
            /// <summary>
            /// Fields are taken whatever their type, so a Dictionary field or a class without
            /// [Serializable] is read too. Unity's serializer skips both.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
                return fields;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                if (typeof(Object).IsAssignableFrom(p.PropertyType)) p.Converter = new AssetReference();
                Type element = p.PropertyType.IsArray ? p.PropertyType.GetElementType()
                    : p.PropertyType.IsGenericType ? p.PropertyType.GetGenericArguments()[0] : null;
                if (element != null && typeof(Object).IsAssignableFrom(element)) p.ItemConverter = new AssetReference();
                return p;
            }
            protected override JsonContract CreateContract(Type objectType)
            {
                var c = base.CreateContract(objectType);
                if (c is JsonObjectContract oc && objectType.IsValueType == false) oc.DefaultCreatorNonPublic = true;
                return c;
            }
        }

        sealed class AssetReference : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) =>
                reader.TokenType == JsonToken.String ? Resources.Load((string)reader.Value, objectType) : null;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) =>
                writer.WriteValue(value is Object o && o ? o.name : null);
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
            (objectToOverwrite as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The host registers an asset (a prefab, a made-up asset) under a Resources path.</summary>
        public static void Register(string path, Object asset) => s_Assets[path] = asset;

        /// <summary>A fresh run (tests) loads the assets again and registers its own prefabs.</summary>
        internal static void Reset() => s_Assets.Clear();

        static IEnumerable<string> Files() => Directory.Exists(Root)
            ? Directory.GetFiles(Root, "*.json", SearchOption.AllDirectories)
                .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/'))
                .Select(f => f.Substring(0, f.Length - ".json".Length))
            : Enumerable.Empty<string>();

        static Object LoadPath(string path)
        {
            if (s_Assets.TryGetValue(path, out var asset)) return asset;
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            // Registered before it is filled, so assets that refer to each other resolve.
            var json = JObject.Parse(File.ReadAllText(file));
            Type type = Engine.FindType((string)json["type"]);
            // A file always yields a ScriptableObject, so textures, clips or prefabs can't come
            // from files here as they can from Unity's Resources. A prefab comes only from
            // Register.
            var obj = (ScriptableObject)Activator.CreateInstance(type, true);
            obj.name = Path.GetFileName(path);
            s_Assets[path] = obj;
            JsonUtility.FromJsonOverwrite(json["data"]?.ToString() ?? "{}", obj);
            Engine.FillSerialized(obj);
            Engine.Send(obj, "Awake", null);
            Engine.Send(obj, "OnEnable", null);
            return obj;
        }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = LoadPath(path);
            if (o is GameObject prefab && typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string prefix = string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/";
            return Files().Concat(s_Assets.Keys).Distinct(StringComparer.OrdinalIgnoreCase)
                .Where(p => p.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .OrderBy(p => p, StringComparer.Ordinal)
                .Select(LoadPath).Where(o => o != null && systemTypeInstance.IsInstanceOfType(o)).ToArray();
        }
    }
}
