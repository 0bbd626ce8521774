using System;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;

namespace JW_Scheduler.DataConnection
{
    public static partial class AppObjectCreator
    {
        // The same settings as AppConnector's: default values are left out of the objects sent to the app.
        private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore };

        /// <summary>
        /// Data sent to the app: the JSON text GZip-compressed (StringCompressor.CompressGZip) and then encrypted with the
        /// app key (StringCipher.EncryptAppDataLight), as CompressEncryptSharedData does for the shared data.
        /// </summary>
        public static string CompressEncryptData(string json, string key)
        {
            // Compression has to come before encryption, because encrypted text barely compresses.
            // The receiver must therefore decrypt first and then decompress.
            return StringCipher.EncryptAppDataLight(StringCompressor.CompressGZip(json), key);
        }

        /// <summary>An item of congregation data read from the app ("cO" documents): it belongs to no person; it joins the list of data to receive.</summary>
        public static AppDataToReceive CreateCongregationAppDataToReceiveObject(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceiveTypes type, string dataID, string data)
        {
            // A PersonID of 0 is what marks this item as congregation data rather than a person's.
            AppDataToReceive appDataToReceive = new AppDataToReceive()
            {
                Type = type,
                PersonID = 0,
                DataID = dataID,
                Data = data
            };
            JWSchedulerDataObject.AddAppDataToReceive(appDataToReceive);
            return appDataToReceive;
        }

        /// <summary>An item of a person's data read from the app ("pO" documents); the description is the person's name; it joins the list of data to receive.</summary>
        public static AppDataToReceive CreatePersonAppDataToReceiveObject(JWSchedulerDataObject JWSchedulerDataObject, AppDataToReceiveTypes type, int personID, string dataID, string data)
        {
            // The name is read once, when the item is created, so a later rename does not change
            // this Description.
            AppDataToReceive appDataToReceive = new AppDataToReceive()
            {
                Type = type,
                PersonID = personID,
                DataID = dataID,
                Data = data,
                Description = JWSchedulerDataObject.GetPersonName(personID, NameFormats.DisplayName)
            };
            JWSchedulerDataObject.AddAppDataToReceive(appDataToReceive);
            return appDataToReceive;
        }
    }

    /// <summary>
    /// Lower-case names must match the JSON keys exactly. A key missing from the answer leaves a
    /// string empty rather than null, and leaves serverUTCTime at DateTime.MinValue.
    /// </summary>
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

    /// <summary>Body of a call to a Firebase callable function: { "data": requestToken }.</summary>
    public class AuthenticationTokenRequest
    {
        public AuthenticationTokenRequest(string requestToken)
        {
            data = requestToken;
        }

        /// <summary>
        /// "data" is the key the callable function reads, so renaming this property changes the
        /// request body.
        /// </summary>
        public string data { get; set; }
    }

    /// <summary>Body of the congregation ID check: { "data": congregationID }.</summary>
    public class CheckCongregationIDRequest
    {
        public CheckCongregationIDRequest(string congregationID)
        {
            data = congregationID;
        }

        public string data { get; set; }
    }

    /// <summary>Answer of the congregation ID check: { "result": true } when the ID is known.</summary>
    public class CheckCongregationIDResponse
    {
        /// <summary>
        /// If "result" is missing from the answer it stays false, the same as an unknown ID.
        /// </summary>
        public bool result { get; set; }
    }
}
