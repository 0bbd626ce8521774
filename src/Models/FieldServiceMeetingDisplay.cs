/*
 * A plain data holder, not observable, for one field service meeting with short JSON keys: its
 * date, the groups, location and location link, the conductor, up to three territory IDs, a custom
 * assignment, notes and a link, all strings except Date and Time.
 */
using JW_Scheduler.UI_Objects;
using MicroMvvm;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace JW_Scheduler.Models
{
    public class FieldServiceMeetingDisplay
    {
        [JsonProperty("d")]
        public DateTime Date { get; set; }
        /// <summary>
        /// Time is JsonIgnore, so only Date goes into JSON and Time is lost on a round trip.
        /// </summary>
        [JsonIgnore]
        public DateTime Time { get; set; }

        /// <summary>
        /// These strings have no initializers, so they start null even though DefaultValue says "";
        /// the attribute never sets the property's value.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("fsg")]
        public string FieldServiceGroups { get; set; }
        [DefaultValue("")]
        [JsonProperty("l")]
        public string Location { get; set; }
        [DefaultValue("")]
        [JsonProperty("lL")]
        public string LocationLink { get; set; }
        [DefaultValue("")]
        [JsonProperty("cN")]
        public string ConductorName { get; set; }
        [DefaultValue("")]
        [JsonProperty("cID")]
        public string ConductorPersonID { get; set; }
        [DefaultValue("")]
        [JsonProperty("t1ID")]
        public string TerritoryID { get; set; }
        [DefaultValue("")]
        [JsonProperty("t2ID")]
        public string Territory2ID { get; set; }
        [DefaultValue("")]
        [JsonProperty("t3ID")]
        public string Territory3ID { get; set; }
        [DefaultValue("")]
        [JsonProperty("cAN")]
        public string CustomAssignmentName { get; set; }
        [DefaultValue("")]
        [JsonProperty("cAID")]
        public string CustomAssignmentPersonID { get; set; }
        [DefaultValue("")]
        [JsonProperty("o")]
        public string Notes { get; set; }
        [DefaultValue("")]
        [JsonProperty("li")]
        public string Link { get; set; }
    }

}
