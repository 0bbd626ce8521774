// Stand-in for the NuGet package Google.Cloud.Firestore (its Google.Cloud.Firestore.V1 part; not served
// by any registry here). The client builder accepts channel credentials and does nothing with them:
// the stand-in FirestoreDb keeps its documents in a local folder and needs no connection.
using Grpc.Core;

namespace Google.Cloud.Firestore.V1
{
    public sealed class FirestoreClientBuilder
    {
        public ChannelCredentials ChannelCredentials { get; set; }

        public FirestoreClient Build() => new FirestoreClient();
    }

    public sealed class FirestoreClient
    {
        internal FirestoreClient() { }
    }
}
