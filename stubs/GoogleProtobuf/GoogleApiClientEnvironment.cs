// Stand-in for Google.Apis.GoogleApiClientEnvironment (not served by any registry: the served
// Google.Apis, Google.Apis.Core, Google.Apis.Auth and Google.Api.Gax packages lack it). A source
// file only names it in "using static", so it has to exist and be public, with nothing in it.
namespace Google.Apis
{
    public static class GoogleApiClientEnvironment
    {
    }
}
