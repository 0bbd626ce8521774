/*
 * Flattens a PublisherReport into a JSON-ready object, turning the date into a day-month-year
 * string and copying the counts and remarks as they are.
 */
using Newtonsoft.Json;

namespace JW_Scheduler.Models
{
    public class PublisherReportApp
    {
        public PublisherReportApp(PublisherReport publisherReport)
        {
            // The format gives a two-digit day and month and a four-digit year separated by
            // hyphens, with no time part.
            DateString = publisherReport.Date.ToString("dd-MM-yyyy");
            Placements = publisherReport.Placements;
            VideoShowings = publisherReport.VideoShowings;
            Hours = publisherReport.Hours;
            ReturnVisits = publisherReport.ReturnVisits;
            BibleStudies = publisherReport.BibleStudies;
            Credit = publisherReport.Credit;
            Remarks = publisherReport.Remarks;
        }

        /// <summary>
        /// Each property serializes under the short key in its JsonProperty attribute, so any
        /// reader of this JSON must use these keys, not the C# names.
        /// </summary>
        [JsonProperty(PropertyName = "dS")]
        public string DateString { get; set; }

        [JsonProperty(PropertyName = "p")]
        public int? Placements { get; set; }

        [JsonProperty(PropertyName = "v")]
        public int? VideoShowings { get; set; }

        /// <summary>
        /// Hours is a nullable float, so it can hold fractions, unlike the integer counts.
        /// </summary>
        [JsonProperty(PropertyName = "h")]
        public float? Hours { get; set; }

        [JsonProperty(PropertyName = "rV")]
        public int? ReturnVisits { get; set; }

        [JsonProperty(PropertyName = "bS")]
        public int? BibleStudies { get; set; }

        [JsonProperty(PropertyName = "c")]
        public int? Credit { get; set; }

        [JsonProperty(PropertyName = "r")]
        public string Remarks { get; set; }
    }
}
