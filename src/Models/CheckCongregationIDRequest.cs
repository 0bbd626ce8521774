using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Body of the request that checks whether a congregation ID is known: {"congregationID": ...}.
    /// </summary>
    public class CheckCongregationIDRequest
    {
        public CheckCongregationIDRequest(string congregationID)
        {
            CongregationID = congregationID;
        }

        [JsonProperty(PropertyName = "congregationID")]
        public string CongregationID { get; set; }
    }
}
