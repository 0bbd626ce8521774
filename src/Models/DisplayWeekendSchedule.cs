/*
 * Plain, non-observable row carrying one weekend meeting's details for display. It holds the
 * public speaker with contact, congregation, talk and status fields, and the chairman, reader, two
 * custom parts and hospitality, each with an away flag.
 */
using System;
using JW_Scheduler.UI_Objects.Enums;

namespace JW_Scheduler.Models
{
    public class DisplayWeekendSchedule
    {
        public DateTime Date { get; set; }
        /// <summary>
        /// String properties without an initializer, like the explicit one on HospitalityName,
        /// start as null, unlike the Display rows above that start strings at "".
        /// </summary>
        public string PublicSpeakerName { get; set; }
        public bool PublicSpeakerAway { get; set; }
        public string PublicSpeakerContactDetails { get; set; }
        public string Congregation { get; set; }
        public string PublicTalk { get; set; }
        public string Notes { get; set; }
        public bool HasNotes { get; set; }
        public bool NoMeeting { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no song number at all rather than zero.
        /// </summary>
        public int? Song { get; set; }
        public bool SpeakerConfirmed { get; set; }
        public bool SpeakerAvailableHospitality { get; set; }
        public string ChairmanName { get; set; }
        public bool ChairmanAway { get; set; }
        public string WatchtowerReaderName { get; set; }
        public bool WatchtowerReaderAway { get; set; }
        public string Custom1Name { get; set; }
        public bool Custom1Away { get; set; }
        public string Custom2Name { get; set; }
        public bool Custom2Away { get; set; }
        public string HospitalityName { get; set; } = null;
        public bool HospitalityAway { get; set; } = false;
        public bool HasEvent { get; set; } = false;
        public PublicSpeakerRequestStatuses PublicSpeakerSharingRequestStatus { get; set; }
        public string CongregationID { get; set; }
        public string PublicSpeakerID { get; set; }
        public int OutlineNumber { get; set; }
    }
}
