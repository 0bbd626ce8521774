using System;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
    }

    public class AuthenticationTokenResponse
    {
        public string result { get; set; } = "";
        public bool firstConnect { get; set; }
        public string token { get; set; } = "";
        public string errorMessage { get; set; } = "";
        public string serverVersion { get; set; } = "";
        public DateTime serverUTCTime { get; set; }
        public string personID { get; set; } = "";
        public string verificationToken { get; set; } = "";
        public string cPK { get; set; } = "";
        public string orderReference { get; set; } = "";
    }
}
