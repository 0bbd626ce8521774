// Stand-in for the NuGet package Google.Cloud.Firestore (not served by any registry here).
// FirestoreDb, references, queries, snapshots, batches and listeners over the local document
// store (see LocalDocumentStore.cs): a small working Firestore on this machine, keyed by project id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Google.Cloud.Firestore.V1;

namespace Google.Cloud.Firestore
{
    public sealed class FirestoreDb
    {
        private readonly string _projectId;

        private FirestoreDb(string projectId) { _projectId = projectId; }

        /// <summary>
        /// A null or blank project id throws here, while the real Create treats a null id as a
        /// request to detect the project from the environment; the client argument is also ignored
        /// here, where the real database sends its requests through it.
        /// </summary>
        public static FirestoreDb Create(string projectId, FirestoreClient client)
        {
            if (string.IsNullOrWhiteSpace(projectId)) throw new ArgumentException("A project id is required.", nameof(projectId));
            return new FirestoreDb(projectId);
        }

        public CollectionReference Collection(string path) => new CollectionReference(this, _projectId + "/" + CheckSegment(path));

        public WriteBatch StartBatch() => new WriteBatch();

        internal static string CheckSegment(string id)
        {
            if (string.IsNullOrEmpty(id) || id.Contains("/")) throw new ArgumentException("Invalid Firestore id: '" + id + "'.");
            return id;
        }
    }

    public class Query
    {
        private protected readonly FirestoreDb Database;
        private protected readonly string CollectionPath;
        private readonly List<Func<Dictionary<string, object>, bool>> _filters;
        private readonly string _orderBy;

        private protected Query(FirestoreDb database, string collectionPath, List<Func<Dictionary<string, object>, bool>> filters, string orderBy)
        {
            Database = database;
            CollectionPath = collectionPath;
            _filters = filters;
            _orderBy = orderBy;
        }

        private Query With(Func<Dictionary<string, object>, bool> filter) =>
            new Query(Database, CollectionPath, _filters.Concat(new[] { filter }).ToList(), _orderBy);

        public Query WhereEqualTo(string fieldPath, object value)
        {
            object expected = LocalDocumentStore.ToValue(value);
            return With(f => LocalDocumentStore.TryGetField(f, fieldPath, out object v) && LocalDocumentStore.ValuesEqual(v, expected));
        }

        public Query WhereGreaterThan(string fieldPath, object value)
        {
            object bound = LocalDocumentStore.ToValue(value);
            return With(f => LocalDocumentStore.TryGetField(f, fieldPath, out object v)
                && LocalDocumentStore.Rank(v) == LocalDocumentStore.Rank(bound) && LocalDocumentStore.Compare(v, bound) > 0);
        }

        public Query WhereArrayContains(string fieldPath, object value)
        {
            object element = LocalDocumentStore.ToValue(value);
            return With(f => LocalDocumentStore.TryGetField(f, fieldPath, out object v)
                && v is List<object> list && list.Any(e => LocalDocumentStore.ValuesEqual(e, element)));
        }

        public Query OrderBy(string fieldPath) => new Query(Database, CollectionPath, _filters, fieldPath);

        public Task<QuerySnapshot> GetSnapshotAsync() => Task.Run(Run);

        private QuerySnapshot Run()
        {
            IEnumerable<StoredDocument> docs = LocalDocumentStore.ReadCollection(CollectionPath)
                .Where(d => _filters.All(filter => filter(d.Fields)));
            if (_orderBy != null)
            {
                // Like Firestore, ordering by a field leaves out documents that lack it.
                docs = docs.Where(d => LocalDocumentStore.TryGetField(d.Fields, _orderBy, out _))
                    .OrderBy(d => { LocalDocumentStore.TryGetField(d.Fields, _orderBy, out object v); return v; },
                        Comparer<object>.Create(LocalDocumentStore.Compare));
            }
            return new QuerySnapshot(docs.Select(d => new DocumentSnapshot(new DocumentReference(Database, d.Path), d)).ToList());
        }

        /// <summary>
        /// Changes reach the callback only through polling: each poll builds a signature from every
        /// matching path and update time, and the callback runs when that signature differs from
        /// the last one. The real listener is fed by the server instead.
        /// </summary>
        public FirestoreChangeListener Listen(Action<QuerySnapshot> callback) =>
            new FirestoreChangeListener(() =>
            {
                QuerySnapshot snapshot = Run();
                return (string.Join("|", snapshot.Documents.Select(d => d.Reference.Path + "@" + d.Stored.UpdateTime.Ticks)), snapshot);
            }, snapshot => callback((QuerySnapshot)snapshot));
    }

    public sealed class CollectionReference : Query
    {
        internal CollectionReference(FirestoreDb database, string path)
            : base(database, path, new List<Func<Dictionary<string, object>, bool>>(), null) { }

        public DocumentReference Document(string documentId) =>
            new DocumentReference(Database, CollectionPath + "/" + FirestoreDb.CheckSegment(documentId));

        // Auto id: 20 letters and digits, as Firestore makes them.
        public DocumentReference Document()
        {
            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            char[] id = new char[20];
            for (int i = 0; i < id.Length; i++) id[i] = alphabet[RandomNumberGenerator.GetInt32(alphabet.Length)];
            return Document(new string(id));
        }
    }

    public sealed class DocumentReference
    {
        private readonly FirestoreDb _database;
        /// <summary>
        /// Path is internal in this stub and has the form projectId/collection/id, while the real
        /// DocumentReference exposes a public Path holding the full resource name with project and
        /// database.
        /// </summary>
        internal readonly string Path;

        internal DocumentReference(FirestoreDb database, string path)
        {
            _database = database;
            Path = path;
        }

        public CollectionReference Collection(string path) => new CollectionReference(_database, Path + "/" + FirestoreDb.CheckSegment(path));

        /// <summary>
        /// This gives a plain Task, where the real SetAsync gives a Task&lt;WriteResult&gt;.
        /// </summary>
        public Task SetAsync(object documentData, SetOptions options = null)
        {
            WriteBatch batch = new WriteBatch();
            batch.Set(this, documentData, options);
            return batch.CommitAsync();
        }

        public Task DeleteAsync()
        {
            WriteBatch batch = new WriteBatch();
            batch.Delete(this);
            return batch.CommitAsync();
        }

        public Task<DocumentSnapshot> GetSnapshotAsync() => Task.Run(Read);

        private DocumentSnapshot Read() => new DocumentSnapshot(this, LocalDocumentStore.Read(Path));

        public FirestoreChangeListener Listen(Action<DocumentSnapshot> callback) =>
            new FirestoreChangeListener(() =>
            {
                DocumentSnapshot snapshot = Read();
                return (snapshot.Exists ? snapshot.Stored.UpdateTime.Ticks.ToString() : "missing", snapshot);
            }, snapshot => callback((DocumentSnapshot)snapshot));
    }

    public sealed class DocumentSnapshot
    {
        internal readonly StoredDocument Stored;

        internal DocumentSnapshot(DocumentReference reference, StoredDocument stored)
        {
            Reference = reference;
            Stored = stored;
        }

        public DocumentReference Reference { get; }

        public string Id => LocalDocumentStore.IdOf(Reference.Path);

        public bool Exists => Stored != null;

        public bool ContainsField(string path) => Exists && LocalDocumentStore.TryGetField(Stored.Fields, path, out _);

        public T GetValue<T>(string path)
        {
            if (!Exists || !LocalDocumentStore.TryGetField(Stored.Fields, path, out object value))
                throw new InvalidOperationException("Field " + path + " not found in document " + Reference.Path);
            return LocalDocumentStore.ConvertTo<T>(value);
        }

        public bool TryGetValue<T>(string path, out T value)
        {
            bool found = Exists && LocalDocumentStore.TryGetField(Stored.Fields, path, out object field);
            value = found ? GetValue<T>(path) : default;
            return found;
        }

        // A fresh copy each call, or null for a missing document (as Firestore does).
        public Dictionary<string, object> ToDictionary() =>
            Exists ? (Dictionary<string, object>)LocalDocumentStore.ToValue(Stored.Fields) : null;
    }

    public sealed class QuerySnapshot : IEnumerable<DocumentSnapshot>
    {
        internal QuerySnapshot(IReadOnlyList<DocumentSnapshot> documents) { Documents = documents; }

        public IReadOnlyList<DocumentSnapshot> Documents { get; }

        public int Count => Documents.Count;

        public IEnumerator<DocumentSnapshot> GetEnumerator() => Documents.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class WriteBatch
    {
        private readonly List<PendingWrite> _writes = new List<PendingWrite>();

        internal WriteBatch() { }

        public WriteBatch Set(DocumentReference documentReference, object documentData, SetOptions options = null)
        {
            _writes.Add(new PendingWrite
            {
                Kind = options != null && options.Merge ? WriteKind.SetMerge : WriteKind.Set,
                Path = documentReference.Path,
                Data = LocalDocumentStore.ToDocumentData(documentData),
            });
            return this;
        }

        public WriteBatch Update(DocumentReference documentReference, string fieldPath, object value)
        {
            _writes.Add(new PendingWrite
            {
                Kind = WriteKind.Update,
                Path = documentReference.Path,
                FieldPath = fieldPath,
                Value = LocalDocumentStore.ToValue(value),
            });
            return this;
        }

        public WriteBatch Delete(DocumentReference documentReference)
        {
            _writes.Add(new PendingWrite { Kind = WriteKind.Delete, Path = documentReference.Path });
            return this;
        }

        /// <summary>
        /// This gives a plain Task, where the real CommitAsync gives the list of write results.
        /// </summary>
        public Task CommitAsync()
        {
            List<PendingWrite> writes = _writes.ToList();
            return Task.Run(() => LocalDocumentStore.Commit(writes));
        }
    }

    public sealed class SetOptions
    {
        internal bool Merge;

        private SetOptions() { }

        public static SetOptions MergeAll { get; } = new SetOptions { Merge = true };
    }

    public static class FieldValue
    {
        internal enum SentinelKind { Delete, ArrayUnion }

        internal sealed class Sentinel
        {
            public SentinelKind Kind;
            public List<object> Values;
        }

        public static readonly object Delete = new Sentinel { Kind = SentinelKind.Delete };

        public static object ArrayUnion(params object[] values) =>
            new Sentinel { Kind = SentinelKind.ArrayUnion, Values = values.Select(LocalDocumentStore.ToValue).ToList() };
    }

    // Polls the store (every 250 ms) and calls back with the first snapshot and after each change.
    public sealed class FirestoreChangeListener
    {
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();

        internal FirestoreChangeListener(Func<(string signature, object snapshot)> read, Action<object> callback)
        {
            CancellationToken token = _stop.Token;
            ListenerTask = Task.Run(async () =>
            {
                string last = null;
                while (!token.IsCancellationRequested)
                {
                    (string signature, object snapshot) = read();
                    if (signature != last)
                    {
                        last = signature;
                        callback(snapshot);
                    }
                    try { await Task.Delay(250, token).ConfigureAwait(false); }
                    catch (OperationCanceledException) { }
                }
            });
        }

        public Task ListenerTask { get; }

        public Task StopAsync()
        {
            _stop.Cancel();
            return ListenerTask;
        }
    }
}
