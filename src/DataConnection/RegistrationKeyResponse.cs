/*
 * Registration-key reply; fields default to empty strings, so absent JSON properties read as
 * empty, not null.
 */
using Flurl.Http;

namespace JW_Scheduler.DataConnection
{
    class RegistrationKeyResponse
    {
        public RegistrationKeyResponse()
        {

        }

        public string result { get; set; } = "";
        public string keyString { get; set; } = "";
        public string errorMessage { get; set; } = "";
    }
}
