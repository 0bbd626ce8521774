using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// A shared-data document: one field "data" holding the compressed and encrypted value.
    /// </summary>
    public class Payload<T>
    {
        public Payload() { }
        public Payload(T data)
        {
            Data = data;
        }

        [JsonProperty(PropertyName = "data")]
        public T Data { get; set; }
    }
}
