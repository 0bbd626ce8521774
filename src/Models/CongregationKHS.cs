/*
 * Gathers a congregation's data in one object: person lists, scalar settings, role holders stored
 * as int ids, and the schedules, events, territories, duties, cleaning, groups and attendance.
 * Each collection and nested object is created with the instance, so a new CongregationKHS has no
 * null lists unless a caller assigns null. Strings start as null and ints as 0.
 */
using System.Collections.Generic;

namespace JW_Scheduler.Models
{
    public class CongregationKHS
    {
        /// <summary>
        /// Persons and members are two separate lists of the same type. Nothing here links them or
        /// copies between them, so a caller must know which one it fills and reads.
        /// </summary>
        public List<PersonKHS> Persons { get; set; } = new List<PersonKHS>();
        public List<PersonKHS> members { get; set; } = new List<PersonKHS>();
        public string name { get; set; }
        public string language { get; set; }
        public string kh_address { get; set; }
        public string midweek_day { get; set; }
        public string midweek_time { get; set; }
        public string weekend_day { get; set; }
        public string weekend_time { get; set; }
        public string co_name { get; set; }
        public string co_phone { get; set; }
        public string co_email { get; set; }
        public string circuit_name { get; set; }
        /// <summary>
        /// Each *_id int from here down holds one role assignment. It is 0 when unset, and no check
        /// ties it to a PersonKHS entry.
        /// </summary>
        public int cboe_id { get; set; }
        public int secretary_id { get; set; }
        public int service_overseer_id { get; set; }
        public int wt_studyconductor_id { get; set; }
        public int clm_overseer_id { get; set; }
        public int aux_counselor_person_id { get; set; }
        public int public_talk_coordinator_id { get; set; }
        public int assistant_public_talk_coordinator_id { get; set; }
        public int av_coordinator_id { get; set; }
        public int cleaning_coordinator_id { get; set; }
        public int kh_operating_commitee_id { get; set; }
        public int accounts_servant_id { get; set; }
        public int literature_servant_id { get; set; }
        public int territory_servant_id { get; set; }
        /// <summary>
        /// The seven duty_av_typeN_name strings line up by number with the av_typeN fields of
        /// DutiesKHS. Nothing in these classes enforces that pairing.
        /// </summary>
        public string av_schedule_type { get; set; }
        public string duty_av_type1_name { get; set; }
        public string duty_av_type2_name { get; set; }
        public string duty_av_type3_name { get; set; }
        public string duty_av_type4_name { get; set; }
        public string duty_av_type5_name { get; set; }
        public string duty_av_type6_name { get; set; }
        public string duty_av_type7_name { get; set; }
        public List<CLMScheduleKHS> oclm { get; set; } = new List<CLMScheduleKHS>();
        public List<EventKHS> events { get; set; } = new List<EventKHS>();
        /// <summary>
        /// Unlike the lists around it, public_talks and meeting_attendance are single objects that
        /// each hold their own lists, created along with this instance.
        /// </summary>
        public PublicTalkScheduleKHS public_talks { get; set; } = new PublicTalkScheduleKHS();
        public List<PublicSpeakerCongregationKHS> neigboring_congregations { get; set; } = new List<PublicSpeakerCongregationKHS>();
        public List<TerritoriesKHS> territories { get; set; } = new List<TerritoriesKHS>();
        public List<DutiesKHS> duties { get; set; } = new List<DutiesKHS>();
        public List<CleaningKHS> cleaning { get; set; } = new List<CleaningKHS>();
        public List<FieldServiceGroupKHS> fsgroups { get; set; } = new List<FieldServiceGroupKHS>();
        public MeetingAttendanceKHS meeting_attendance { get; set; } = new MeetingAttendanceKHS();
    }
}
