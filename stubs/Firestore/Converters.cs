// Stand-in for the NuGet package Google.Cloud.Firestore (not served by any registry here).
// One caller (src/DataConnection/SharingConnector1.cs) imports the namespace
// Google.Cloud.Firestore.Converters without using anything from it; this marker only makes it exist.
namespace Google.Cloud.Firestore.Converters
{
    internal static class NamespaceMarker { }
}
