/*
 * Describes one speaker congregation as contact and meeting strings, plus a list of
 * PublicSpeakerKHS entries that starts empty. Each speaker also carries its own congregation_id,
 * so the link to its congregation exists both by nesting and by that int, and nothing keeps the
 * two equal.
 */
using System.Collections.Generic;

namespace JW_Scheduler.Models
{
    public class PublicSpeakerCongregationKHS
    {
        public int congregation_id { get; set; }
        /// <summary>
        /// is_my_congregation is a plain bool, and nothing prevents several entries from setting it
        /// to true.
        /// </summary>
        public bool is_my_congregation { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string phone { get; set; }
        public string circuit { get; set; }
        public string meeting_day { get; set; }
        public string meeting_time { get; set; }
        public string ptc_name { get; set; }
        public string ptc_address { get; set; }
        public string ptc_phone { get; set; }
        public string ptc_mobile { get; set; }
        public string ptc_email { get; set; }
        public string cobe { get; set; }
        public string notes { get; set; }
        public List<PublicSpeakerKHS> speakers { get; set; } = new List<PublicSpeakerKHS>();
    }

    
    public class PublicSpeakerKHS
    {
        public int speaker_id { get; set; }
        public int congregation_id { get; set; }
        /// <summary>
        /// member_id is separate from speaker_id, and both are 0 when unset.
        /// </summary>
        public int member_id { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string suffix { get; set; }
        public string address { get; set; }
        public string phone { get; set; }
        public string mobile { get; set; }
        public string email { get; set; }
        public bool is_elder { get; set; }
        public bool is_approved_out { get; set; }
        public string notes { get; set; }
        /// <summary>
        /// Unlike the other lists in these models, outlines has no initializer. It is null until
        /// assigned, so callers must check it before iterating or adding.
        /// </summary>
        public List<int> outlines { get; set; }
    }
}
