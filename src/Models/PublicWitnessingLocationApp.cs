/*
 * Carries one public witnessing location as plain Json.NET data with short keys; unlike the other
 * models it raises no change notifications.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class PublicWitnessingLocationApp
    {
        [JsonProperty(PropertyName = "ID")]
        public int ID { get; set; }

        [JsonProperty(PropertyName = "n")]
        public string Name { get; set; }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "a")]
        public string Location { get; set; }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "l")]
        public string LocationLink { get; set; }

        [JsonProperty(PropertyName = "aF")]
        public string AvailableFrom { get; set; }

        [JsonProperty(PropertyName = "aT")]
        public string AvailableTo { get; set; }

        [DefaultValue("")]
        [JsonProperty(PropertyName = "no")]
        public string Notes { get; set; }

        /// <summary>
        /// DisabledDates has no initializer, so it is null unless the JSON carries a "d" key.
        /// </summary>
        [JsonProperty(PropertyName = "d")]
        public List<string> DisabledDates { get; set; }
    }
}
