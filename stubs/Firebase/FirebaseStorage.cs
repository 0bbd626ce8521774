// Stand-in for the NuGet package FirebaseStorage.net (namespace Firebase.Storage), not served by any
// registry here. Keeps uploaded files in a local folder named by the environment variable
// NW_FIREBASE_STORAGE_FOLDER (default: <temp>/nw-firebase-storage), one sub-folder per bucket,
// and returns file:// URLs. Each call needs a valid ID token from the Firebase.Auth stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Auth;

namespace Firebase.Storage
{
    public sealed class FirebaseStorageOptions
    {
        public Func<Task<string>> AuthTokenAsyncFactory { get; set; }
    }

    public sealed class FirebaseStorage
    {
        private readonly string _bucket;
        private readonly FirebaseStorageOptions _options;

        public FirebaseStorage(string storageBucket, FirebaseStorageOptions options)
        {
            _bucket = storageBucket;
            _options = options ?? new FirebaseStorageOptions();
        }

        public FirebaseStorageReference Child(string childRoot) => new FirebaseStorageReference(this, new List<string> { _bucket, childRoot });

        internal async Task<string> ResolveAsync(IList<string> segments)
        {
            string token = _options.AuthTokenAsyncFactory == null ? null : await _options.AuthTokenAsyncFactory().ConfigureAwait(false);
            if (StandInTokens.Verify(token, StandInTokens.IdKind) == null)
                throw new FirebaseStorageException("Unauthorized: no valid token for " + string.Join("/", segments));
            string folder = Environment.GetEnvironmentVariable("NW_FIREBASE_STORAGE_FOLDER");
            if (string.IsNullOrWhiteSpace(folder)) folder = Path.Combine(Path.GetTempPath(), "nw-firebase-storage");
            // Each name is escaped so that it stays one safe path segment.
            if (segments.Any(s => string.IsNullOrEmpty(s) || s.Trim('.').Length == 0))
                throw new FirebaseStorageException("Invalid object name: " + string.Join("/", segments));
            return Path.Combine(new[] { folder }.Concat(segments.Select(Escape)).ToArray());
        }

        // '%', control characters and characters that Windows forbids in file names become %XX.
        private static string Escape(string name) =>
            string.Concat(name.Select(c => c < 32 || "%<>:\"/\\|?*".IndexOf(c) >= 0 ? "%" + ((int)c).ToString("X2") : c.ToString()));
    }

    public sealed class FirebaseStorageReference
    {
        private readonly FirebaseStorage _storage;
        private readonly List<string> _segments;

        internal FirebaseStorageReference(FirebaseStorage storage, List<string> segments)
        {
            _storage = storage;
            _segments = segments;
        }

        public FirebaseStorageReference Child(string name) => new FirebaseStorageReference(_storage, _segments.Concat(new[] { name }).ToList());

        // Returns the download URL (a file:// URL of the stored copy).
        public async Task<string> PutAsync(Stream stream)
        {
            string path = await _storage.ResolveAsync(_segments).ConfigureAwait(false);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            using (FileStream target = File.Create(temp))
                await stream.CopyToAsync(target).ConfigureAwait(false);
            File.Move(temp, path, true);
            return new Uri(path).AbsoluteUri;
        }

        public async Task DeleteAsync()
        {
            string path = await _storage.ResolveAsync(_segments).ConfigureAwait(false);
            if (!File.Exists(path)) throw new FirebaseStorageException("Not Found: " + string.Join("/", _segments));
            File.Delete(path);
        }
    }

    public sealed class FirebaseStorageException : Exception
    {
        public FirebaseStorageException(string message) : base(message) { }
    }
}
