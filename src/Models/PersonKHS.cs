/*
 * Holds everything recorded for one person as flat properties: name parts, contact strings, dates
 * kept as unparsed strings, many bool flags, an int group key, and lists of away periods and
 * reports. Bools default to false and ints to 0, so an unset flag reads false and an unset key
 * reads 0. Each list starts empty.
 */
using System.Collections.Generic;

namespace JW_Scheduler.Models
{
    public class PersonKHS
    {
        /// <summary>
        /// member_id is a plain int with no uniqueness check here. Ints elsewhere, such as
        /// AwayPeriodKHS.memberId, may hold this value, but nothing links them.
        /// </summary>
        public int member_id { get; set; }
        public string firstname { get; set; }
        public string middlename { get; set; }
        public string lastname { get; set; }
        public string displayname { get; set; }
        public string suffix { get; set; }
        public string nickname { get; set; }
        public string gender { get; set; }
        /// <summary>
        /// is_familyhead and familyhead_id are set independently. Nothing ensures that
        /// familyhead_id points at a person whose is_familyhead is true.
        /// </summary>
        public bool is_familyhead { get; set; }
        public int familyhead_id { get; set; }
        public string birth_date { get; set; }
        public string baptism_date { get; set; }
        /// <summary>
        /// is_baptized is a separate bool from the baptism_date string, so the two can disagree.
        /// </summary>
        public bool is_baptized { get; set; }
        public bool is_ubp { get; set; }
        public bool is_child { get; set; }
        public bool is_blind { get; set; }
        public bool is_deaf { get; set; }
        public bool is_infirm { get; set; }
        public bool is_seasonal { get; set; }
        public int publisher_status { get; set; }
        public string phone { get; set; }
        public string mobilePhone { get; set; }
        public string workPhone { get; set; }
        public string email { get; set; }
        public string email2 { get; set; }
        public string address { get; set; }
        /// <summary>
        /// emergency1 to emergency5 are five unstructured strings, each null until set.
        /// </summary>
        public string emergency1 { get; set; }
        public string emergency2 { get; set; }
        public string emergency3 { get; set; }
        public string emergency4 { get; set; }
        public string emergency5 { get; set; }
        public bool is_elder { get; set; }
        public bool is_servant { get; set; }
        public bool is_anointed { get; set; }
        public string appointmentdate { get; set; }
        public string pioneer_no { get; set; }
        public string pioneer_date { get; set; }
        public bool is_reg_pioneer { get; set; }
        public bool is_spec_pioneer { get; set; }
        public bool is_missionary { get; set; }
        public bool does_email_fsr { get; set; }
        public string reactivated_date { get; set; }
        public bool has_kh_key { get; set; }
        public string kh_key_no { get; set; }
        public string notes { get; set; }
        public bool receives_wtse { get; set; }
        public bool receives_clm_workbook { get; set; }
        public int fsgroup_id { get; set; }
        public bool is_group_overseer { get; set; }
        public bool is_group_servant { get; set; }
        public bool is_group_assistant { get; set; }
        /// <summary>
        /// away_dates and service_reports share their element types with AwayDates and
        /// PublisherReports below. The two pairs are independent lists, each created empty, and
        /// nothing here keeps them in sync.
        /// </summary>
        public List<AwayPeriodKHS> away_dates { get; set; } = new List<AwayPeriodKHS>();
        public List<PublisherReportKHS> service_reports { get; set; } = new List<PublisherReportKHS>();
        public bool is_ldc_volunteer { get; set; }
        public bool is_clm_chairman { get; set; }
        public bool is_aux_class_counselor { get; set; }

        public List<AwayPeriodKHS> AwayDates { get; set; } = new List<AwayPeriodKHS>();
        public List<PublisherReportKHS> PublisherReports { get; set; } = new List<PublisherReportKHS>();
        /// <summary>
        /// Each has_ and is_ flag from here on marks one assignment kind. All default to false, so
        /// a new PersonKHS carries none of them until they are set.
        /// </summary>
        public bool has_prayer { get; set; }
        public bool has_treasures { get; set; }
        public bool has_gems { get; set; }
        public bool has_bible_reading { get; set; }
        public bool has_video { get; set; }
        public bool has_ic { get; set; }
        public bool has_rv { get; set; }
        public bool has_bstudy { get; set; }
        public bool is_assistant { get; set; }
        public bool has_talk_by_bro { get; set; }
        /// <summary>
        /// is_in_aux_only and is_in_main_only are independent bools and can both be true. Nothing
        /// here rejects that combination.
        /// </summary>
        public bool is_in_aux_only { get; set; }
        public bool is_in_main_only { get; set; }
        public bool has_lac_parts { get; set; }
        public bool is_bstudy_conductor { get; set; }
        public bool is_bstudy_reader { get; set; }
        public bool is_speaker { get; set; }
        public bool has_pt_chairman { get; set; }
        public bool is_wt_reader { get; set; }
        public bool is_host { get; set; }
        public bool has_sound { get; set; }
        public bool has_video_asst { get; set; }
        public bool is_zoom_att { get; set; }
        public bool is_entrance_att { get; set; }
        public bool is_auditorium_att { get; set; }
        public bool is_mic_handler { get; set; }
        public bool has_platform { get; set; }
        public bool is_pw_approved { get; set; }
    }
}
