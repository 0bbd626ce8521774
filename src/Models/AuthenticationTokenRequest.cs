using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Body of the request for an authentication token: {"requestToken": ...}.
    /// </summary>
    public class AuthenticationTokenRequest
    {
        public AuthenticationTokenRequest(string requestToken)
        {
            RequestToken = requestToken;
        }

        [JsonProperty(PropertyName = "requestToken")]
        public string RequestToken { get; set; }
    }
}
