// Stand-in for the NuGet package Google.Cloud.Firestore (not served by any registry here).
// The storage engine behind it: every document is one JSON file in ONE folder on this machine,
// named by the environment variable NW_FIRESTORE_FOLDER (default: <temp>/nw-firestore), so two
// copies of the program on one machine see each other's writes. Writes take a lock file and
// replace files atomically; values are kept as Firestore gives them back (long, double, bool,
// string, DateTime (UTC) for timestamps, List<object>, Dictionary<string, object>).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Grpc.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Google.Cloud.Firestore
{
    internal sealed class StoredDocument
    {
        public string Path;
        public DateTime CreateTime;
        public DateTime UpdateTime;
        public Dictionary<string, object> Fields;
    }

    internal enum WriteKind { Set, SetMerge, Update, Delete }

    internal sealed class PendingWrite
    {
        public WriteKind Kind;
        public string Path;
        public Dictionary<string, object> Data;   // Set / SetMerge (may hold FieldValue sentinels)
        public string FieldPath;                  // Update
        public object Value;                      // Update (may be a sentinel)
    }

    internal static class LocalDocumentStore
    {
        private static readonly object Gate = new object();
        private const string TimestampKey = "$timestamp";

        internal static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("NW_FIRESTORE_FOLDER");
                if (string.IsNullOrWhiteSpace(folder))
                    folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "nw-firestore");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        internal static string ParentOf(string documentPath) => documentPath.Substring(0, documentPath.LastIndexOf('/'));

        internal static string IdOf(string path) => path.Substring(path.LastIndexOf('/') + 1);

        private static string Hash(string text, int length)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(text));
                return string.Concat(bytes.Select(b => b.ToString("x2"))).Substring(0, length);
            }
        }

        // File name = hash(collection path) + "_" + hash(document path): a collection is listed by prefix.
        private static string FileFor(string folder, string documentPath) =>
            System.IO.Path.Combine(folder, Hash(ParentOf(documentPath), 16) + "_" + Hash(documentPath, 32) + ".json");

        // ---------- reading ----------

        internal static StoredDocument Read(string documentPath) => ReadFile(FileFor(Folder, documentPath), documentPath);

        internal static List<StoredDocument> ReadCollection(string collectionPath)
        {
            var result = new List<StoredDocument>();
            foreach (string file in Directory.GetFiles(Folder, Hash(collectionPath, 16) + "_*.json"))
            {
                StoredDocument doc = ReadFile(file, null);
                if (doc != null && ParentOf(doc.Path) == collectionPath)
                    result.Add(doc);
            }
            return result.OrderBy(d => IdOf(d.Path), StringComparer.Ordinal).ToList();
        }

        private static StoredDocument ReadFile(string file, string expectedPath)
        {
            string text = Retry(() =>
            {
                if (!File.Exists(file)) return null;
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                    return reader.ReadToEnd();
            });
            if (string.IsNullOrEmpty(text)) return null;
            var jsonReader = new JsonTextReader(new StringReader(text))
            {
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double,
            };
            JObject root = (JObject)JToken.ReadFrom(jsonReader);
            var doc = new StoredDocument
            {
                Path = (string)root["path"],
                CreateTime = ParseTime((string)root["createTime"]),
                UpdateTime = ParseTime((string)root["updateTime"]),
                Fields = (Dictionary<string, object>)FromJson(root["fields"]),
            };
            return expectedPath == null || doc.Path == expectedPath ? doc : null;
        }

        private static DateTime ParseTime(string text) =>
            DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

        // ---------- committing ----------

        internal static void Commit(IList<PendingWrite> writes)
        {
            lock (Gate)
            {
                string folder = Folder;
                using (FileStream crossProcessLock = AcquireLock(folder))
                {
                    var state = new Dictionary<string, StoredDocument>();
                    var touched = new List<string>();
                    foreach (PendingWrite write in writes)
                    {
                        if (!state.ContainsKey(write.Path))
                        {
                            state[write.Path] = Read(write.Path);
                            touched.Add(write.Path);
                        }
                        state[write.Path] = Apply(state[write.Path], write);
                    }
                    foreach (string path in touched)
                    {
                        string file = FileFor(folder, path);
                        StoredDocument doc = state[path];
                        if (doc == null)
                        {
                            Retry<object>(() => { if (File.Exists(file)) File.Delete(file); return null; });
                            continue;
                        }
                        var root = new JObject
                        {
                            ["path"] = doc.Path,
                            ["createTime"] = doc.CreateTime.ToString("o", CultureInfo.InvariantCulture),
                            ["updateTime"] = doc.UpdateTime.ToString("o", CultureInfo.InvariantCulture),
                            ["fields"] = ToJson(doc.Fields),
                        };
                        string temp = file + "." + Guid.NewGuid().ToString("N") + ".tmp";
                        File.WriteAllText(temp, root.ToString(Formatting.Indented), new UTF8Encoding(false));
                        Retry<object>(() => { File.Move(temp, file, true); return null; });
                    }
                }
            }
        }

        private static StoredDocument Apply(StoredDocument existing, PendingWrite write)
        {
            if (write.Kind == WriteKind.Delete) return null;
            DateTime now = DateTime.UtcNow;
            if (existing != null && now <= existing.UpdateTime) now = existing.UpdateTime.AddTicks(1);
            var doc = new StoredDocument
            {
                Path = write.Path,
                CreateTime = existing?.CreateTime ?? now,
                UpdateTime = now,
                Fields = existing?.Fields ?? new Dictionary<string, object>(),
            };
            switch (write.Kind)
            {
                // A plain Set whose data holds FieldValue.Delete removes that field here without
                // complaint, while the real library rejects Delete outside Update and merging Set.
                case WriteKind.Set:
                    doc.Fields = new Dictionary<string, object>();
                    Merge(doc.Fields, write.Data);
                    break;
                case WriteKind.SetMerge:
                    Merge(doc.Fields, write.Data);
                    break;
                case WriteKind.Update:
                    if (existing == null)
                        throw new RpcException(new Status(StatusCode.NotFound, "No document to update: " + write.Path));
                    SetAtPath(doc.Fields, write.FieldPath.Split('.'), write.Value);
                    break;
            }
            return doc;
        }

        // Deep merge of maps; sentinels (Delete, ArrayUnion) are resolved against what is there.
        private static void Merge(Dictionary<string, object> target, Dictionary<string, object> data)
        {
            foreach (KeyValuePair<string, object> pair in data)
            {
                if (pair.Value is Dictionary<string, object> map)
                {
                    if (!(target.TryGetValue(pair.Key, out object current) && current is Dictionary<string, object> currentMap))
                        target[pair.Key] = currentMap = new Dictionary<string, object>();
                    Merge(currentMap, map);
                }
                else
                {
                    SetAtPath(target, new[] { pair.Key }, pair.Value);
                }
            }
        }

        private static void SetAtPath(Dictionary<string, object> fields, string[] segments, object value)
        {
            Dictionary<string, object> map = fields;
            for (int i = 0; i < segments.Length - 1; i++)
            {
                if (!(map.TryGetValue(segments[i], out object next) && next is Dictionary<string, object> nextMap))
                {
                    if (value is FieldValue.Sentinel s && s.Kind == FieldValue.SentinelKind.Delete) return;
                    map[segments[i]] = nextMap = new Dictionary<string, object>();
                }
                map = nextMap;
            }
            string last = segments[segments.Length - 1];
            if (value is FieldValue.Sentinel sentinel)
            {
                if (sentinel.Kind == FieldValue.SentinelKind.Delete)
                {
                    map.Remove(last);
                    return;
                }
                var list = map.TryGetValue(last, out object current) && current is List<object> currentList
                    ? currentList : new List<object>();
                foreach (object element in sentinel.Values)
                    if (!list.Any(e => ValuesEqual(e, element))) list.Add(element);
                map[last] = list;
                return;
            }
            map[last] = value;
        }

        // ---------- value conversion ----------

        // Converts what a caller passes (anonymous objects, ExpandoObject, dictionaries, POCOs, lists,
        // numbers, DateTime, JToken) into Firestore values. FieldValue sentinels are kept as they are.
        internal static object ToValue(object input)
        {
            switch (input)
            {
                case null: return null;
                case FieldValue.Sentinel _: return input;
                case string s: return s;
                case char c: return c.ToString();
                case bool b: return b;
                // A Local DateTime is converted to UTC, and an Unspecified one is taken as already
                // UTC. The real library throws for any DateTime whose kind is not Utc.
                case DateTime dt: return dt.Kind == DateTimeKind.Local ? dt.ToUniversalTime() : DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                case DateTimeOffset dto: return dto.UtcDateTime;
                case float f: return (double)f;
                case double d: return d;
                case decimal m: return (double)m;
                case Enum e: return Convert.ToInt64(e, CultureInfo.InvariantCulture);
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _:
                    return Convert.ToInt64(input, CultureInfo.InvariantCulture);
                case JToken token: return FromJson(token);
                case IDictionary<string, object> generic:
                    return generic.ToDictionary(p => p.Key, p => ToValue(p.Value));
                case IDictionary dictionary:
                    var map = new Dictionary<string, object>();
                    foreach (DictionaryEntry entry in dictionary) map[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = ToValue(entry.Value);
                    return map;
                case IEnumerable enumerable:
                    return enumerable.Cast<object>().Select(ToValue).ToList();
            }
            // Plain or anonymous object: its readable public properties, as Newtonsoft.Json sees them.
            var contract = ContractResolver.ResolveContract(input.GetType()) as JsonObjectContract;
            var result = new Dictionary<string, object>();
            if (contract == null) return input.ToString();
            // Any class is read here by the public properties Newtonsoft.Json sees, whereas the
            // real library accepts only anonymous types, dictionaries and classes marked
            // FirestoreData.
            foreach (JsonProperty property in contract.Properties)
                if (!property.Ignored && property.Readable)
                    result[property.PropertyName] = ToValue(property.ValueProvider.GetValue(input));
            return result;
        }

        private static readonly DefaultContractResolver ContractResolver = new DefaultContractResolver();

        internal static Dictionary<string, object> ToDocumentData(object data)
        {
            if (ToValue(data) is Dictionary<string, object> map) return map;
            throw new ArgumentException("Document data must be an object or a map.", nameof(data));
        }

        internal static object FromJson(JToken token)
        {
            switch (token)
            {
                case null: return null;
                case JObject obj:
                    // A stored map whose only key is "$timestamp" with a string value is read back
                    // as a DateTime. In real Firestore such a map stays a map.
                    if (obj.Count == 1 && obj[TimestampKey] is JValue ts && ts.Type == JTokenType.String)
                        return ParseTime((string)ts);
                    return obj.Properties().ToDictionary(p => p.Name, p => FromJson(p.Value));
                case JArray array:
                    return array.Select(FromJson).ToList();
                case JValue value:
                    switch (value.Type)
                    {
                        case JTokenType.Null: case JTokenType.Undefined: return null;
                        case JTokenType.Integer: return Convert.ToInt64(value.Value, CultureInfo.InvariantCulture);
                        case JTokenType.Float: return Convert.ToDouble(value.Value, CultureInfo.InvariantCulture);
                        case JTokenType.Boolean: return (bool)value;
                        case JTokenType.Date: return ToValue(value.Value);
                        default: return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
                    }
            }
            return token.ToString();
        }

        private static JToken ToJson(object value)
        {
            switch (value)
            {
                case null: return JValue.CreateNull();
                case DateTime dt: return new JObject { [TimestampKey] = dt.ToString("o", CultureInfo.InvariantCulture) };
                case Dictionary<string, object> map:
                    var obj = new JObject();
                    foreach (KeyValuePair<string, object> pair in map) obj[pair.Key] = ToJson(pair.Value);
                    return obj;
                case List<object> list: return new JArray(list.Select(ToJson));
                default: return new JValue(value);
            }
        }

        // Converts a stored value to what GetValue<T> asks for.
        internal static T ConvertTo<T>(object value)
        {
            if (value is T typed) return typed;
            if (value is DateTime dt && (typeof(T) == typeof(DateTimeOffset) || typeof(T) == typeof(DateTimeOffset?)))
                return (T)(object)new DateTimeOffset(dt, TimeSpan.Zero);
            JsonSerializer serializer = JsonSerializer.CreateDefault(new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Utc });
            JToken token = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);
            return token.ToObject<T>(serializer);
        }

        // ---------- comparisons for queries ----------

        internal static bool ValuesEqual(object a, object b)
        {
            if (a is Dictionary<string, object> ma && b is Dictionary<string, object> mb)
                return ma.Count == mb.Count && ma.All(p => mb.TryGetValue(p.Key, out object v) && ValuesEqual(p.Value, v));
            if (a is List<object> la && b is List<object> lb)
                return la.Count == lb.Count && la.Zip(lb, ValuesEqual).All(x => x);
            return Rank(a) == Rank(b) && Compare(a, b) == 0;
        }

        // Firestore's order between types: null, bool, number, timestamp, string, array, map.
        internal static int Rank(object v) =>
            v == null ? 0 : v is bool ? 1 : (v is long || v is double) ? 2 : v is DateTime ? 3 : v is string ? 4 : v is List<object> ? 5 : 6;

        internal static int Compare(object a, object b)
        {
            int rank = Rank(a).CompareTo(Rank(b));
            if (rank != 0) return rank;
            switch (a)
            {
                case null: return 0;
                case bool x: return x.CompareTo((bool)b);
                case long x when b is long y: return x.CompareTo(y);
                case long _: case double _: return System.Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(System.Convert.ToDouble(b, CultureInfo.InvariantCulture));
                case DateTime x: return x.CompareTo((DateTime)b);
                case string x: return string.CompareOrdinal(x, (string)b);
                // Arrays and maps of the same type always compare as equal here, so OrderBy leaves
                // them in their existing order, and WhereGreaterThan never matches them. Real
                // Firestore orders arrays element by element and maps by their entries.
                default: return 0;
            }
        }

        internal static bool TryGetField(Dictionary<string, object> fields, string fieldPath, out object value)
        {
            value = null;
            object current = fields;
            foreach (string segment in fieldPath.Split('.'))
            {
                if (!(current is Dictionary<string, object> map) || !map.TryGetValue(segment, out current)) return false;
            }
            value = current;
            return true;
        }

        // ---------- file helpers ----------

        private static FileStream AcquireLock(string folder)
        {
            string lockFile = System.IO.Path.Combine(folder, "nw-firestore.lock");
            DateTime giveUp = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                try { return new FileStream(lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                catch (IOException) when (DateTime.UtcNow < giveUp) { Thread.Sleep(15); }
            }
        }

        private static T Retry<T>(Func<T> action)
        {
            for (int attempt = 0; ; attempt++)
            {
                try { return action(); }
                catch (Exception ex) when ((ex is IOException || ex is UnauthorizedAccessException) && attempt < 40) { Thread.Sleep(25); }
            }
        }
    }
}
