/*
 * Groups talk scheduling under a host_type string, with two lists, incoming and outgoing, both
 * created empty. Each entry has a string date, int speaker_id and congregation_id, and an int
 * outline. Incoming entries add local person ids, a song number and flags, while outgoing entries
 * add only confirmation and notes.
 */
using System.Collections.Generic;

namespace JW_Scheduler.Models
{
    public class PublicTalkScheduleKHS
    {
        public string host_type { get; set; }
        public List<PublicTalkScheduleIncomingKHS> incoming { get; set; } = new List<PublicTalkScheduleIncomingKHS>();
        public List<PublicTalkScheduleOutgoingKHS> outgoing { get; set; } = new List<PublicTalkScheduleOutgoingKHS>();
    }
    public class PublicTalkScheduleIncomingKHS
    {
        public string date { get; set; }
        /// <summary>
        /// speaker_id and congregation_id are plain ints. Nothing here checks them against any
        /// PublicSpeakerKHS or PublicSpeakerCongregationKHS entry.
        /// </summary>
        public int speaker_id { get; set; }
        public int congregation_id { get; set; }
        public int outline { get; set; }
        public int OpeningSong { get; set; }
        public bool is_confirmed { get; set; }
        public bool is_staying { get; set; }
        public int ChairmanPersonID { get; set; }
        public int WatchtowerReaderPersonID { get; set; }
        public int ClosingPrayerPersonID { get; set; }
        /// <summary>
        /// HospitalityID and HospitalityType are separate ints, both 0 when unset, so a stored 0
        /// cannot be told apart from no assignment.
        /// </summary>
        public int HospitalityID { get; set; }
        public int HospitalityType { get; set; }
        public string notes { get; set; }
    }
    public class PublicTalkScheduleOutgoingKHS
    {
        public string date { get; set; }
        public int speaker_id { get; set; }
        public int congregation_id { get; set; }
        public int outline { get; set; }
        public bool is_confirmed { get; set; }
        public string notes { get; set; }
    }

}
