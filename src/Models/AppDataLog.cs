/*
 * Serializable record of one app-data exchange, holding when it happened, which send, receive or
 * automatic-import kind applied, the payload text, a shared person number and the program version.
 */
using JW_Scheduler.UI_Objects.Enums;
using Newtonsoft.Json;
using System;

namespace JW_Scheduler.Models
{
    public class AppDataLog
    {
        /// <summary>
        /// Short JSON keys keep saved logs compact; renaming any of them would stop previously
        /// saved logs from filling that property.
        /// </summary>
        [JsonProperty(PropertyName = "date")] public DateTime Date { get; set; }
        [JsonProperty(PropertyName = "sT")] public AppDataToSendTypes SentType { get; set; }
        [JsonProperty(PropertyName = "rT")] public AppDataLogReceivedTypes ReceivedType { get; set; }
        [JsonProperty(PropertyName = "aIT")] public AppDataLogAutomaticallyImportedTypes AutomaticallyImportedType { get; set; }
        [JsonProperty(PropertyName = "d")] public string Data { get; set; }
        [JsonProperty(PropertyName = "sPID")] public int SharedPersonID { get; set; }
        [JsonProperty(PropertyName = "v")] public string ProgramVersion { get; set; }
    }
}
