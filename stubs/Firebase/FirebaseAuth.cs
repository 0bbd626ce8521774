// Stand-in for the NuGet package FirebaseAuthentication.net (namespace Firebase.Auth), not served by
// any registry here. A plain local sign-in service: SignInWithCustomTokenAsync accepts only tokens
// issued by stubs/SignInServer (see StandInTokens.cs); e-mail/password sign-in accepts only the phone app's
// messaging account that src/Config.json names (FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_EMAIL / _PW) and refuses any other.
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase.Auth
{
    public sealed class FirebaseConfig
    {
        internal readonly string ApiKey;

        public FirebaseConfig(string apiKey) { ApiKey = apiKey; }
    }

    public sealed class FirebaseAuthProvider
    {
        private readonly FirebaseConfig _config;

        public FirebaseAuthProvider(FirebaseConfig config) { _config = config; }

        public async Task<FirebaseAuthLink> SignInWithCustomTokenAsync(string customToken)
        {
            await Task.Yield();
            JObject payload = StandInTokens.Verify(customToken, StandInTokens.CustomKind);
            if (payload == null) throw new FirebaseAuthException("INVALID_CUSTOM_TOKEN: the token was not issued by the stand-in sign-in server, or it has expired.");
            return new FirebaseAuthLink((string)payload["uid"], (string)payload["use"]);
        }

        public async Task<FirebaseAuthLink> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            await Task.Yield();
            // STAND-IN VALUES, not an account of any real service: the same pair is in src/Config.json.
            if (email == "messaging@nw-scheduler.local" && password == "nw-messaging-stand-in-password")
                return new FirebaseAuthLink(email, "app");
            throw new FirebaseAuthException("INVALID_PASSWORD: the stand-in sign-in service knows only the configured messaging account.");
        }
    }

    public sealed class FirebaseAuthLink
    {
        private readonly string _uid;
        private readonly string _use;
        private readonly DateTime _expires;

        internal FirebaseAuthLink(string uid, string use)
        {
            _uid = uid;
            _use = use;
            _expires = DateTime.UtcNow.AddHours(1);
            FirebaseToken = StandInTokens.Issue(StandInTokens.IdKind, uid, use, TimeSpan.FromHours(1));
        }

        public string FirebaseToken { get; }

        public bool IsExpired() => DateTime.UtcNow > _expires.AddSeconds(-10);

        public Task<FirebaseAuthLink> GetFreshAuthAsync() => Task.FromResult(new FirebaseAuthLink(_uid, _use));
    }

    public sealed class FirebaseAuthException : Exception
    {
        public FirebaseAuthException(string message) : base(message) { }
    }
}
