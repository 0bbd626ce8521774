using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public static class JsonHelper
    {
        public static string ConvertToJson(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
