/*
 * Holds one schedule row as flat properties: a string date, int slots for each part (several
 * paired with an int time), and two string themes. An unset int slot reads 0. Nothing here checks
 * that a slot's value matches any PersonKHS.member_id, or that a time is positive.
 */
namespace JW_Scheduler.Models
{
    public class CLMScheduleKHS
    {
        /// <summary>
        /// The date is kept as a string, so no format is parsed or enforced here, and two rows with
        /// the same date text are not prevented.
        /// </summary>
        public string date {  get; set; }
        public int prayer1 {  get; set; }
        public int prayer2 {  get; set; }
        public int chairman {  get; set; }
        public int treasures {  get; set; }
        /// <summary>
        /// Each *_time int pairs with the part just before it. No unit is shown, and it reads 0
        /// when unset.
        /// </summary>
        public int treasures_time {  get; set; }
        public int gems {  get; set; }
        public int gems_time {  get; set; }
        public int AuxilaryClassroomCounselor1 { get; set; }
        public int AuxilaryClassroomCounselor2 { get; set; }

        /// <summary>
        /// Numbered school columns repeat across parts. br_school1 to 3 come first, then apply1 to
        /// apply4, each with a holder and an asst holder per school number, giving 3 + 4 × 6 = 27
        /// int slots in this block.
        /// </summary>
        public int br_school1 {  get; set; }
        public int br_school2 {  get; set; }
        public int br_school3 {  get; set; }
        public int apply1_school1 {  get; set; }
        public int apply1_school2 {  get; set; }
        public int apply1_school3 {  get; set; }
        public int apply1_asst_school1 {  get; set; }
        public int apply1_asst_school2 {  get; set; }
        public int apply1_asst_school3 {  get; set; }
        public int apply2_school1 {  get; set; }
        public int apply2_school2 {  get; set; }
        public int apply2_school3 {  get; set; }
        public int apply2_asst_school1 {  get; set; }
        public int apply2_asst_school2 {  get; set; }
        public int apply2_asst_school3 {  get; set; }
        public int apply3_school1 {  get; set; }
        public int apply3_school2 {  get; set; }
        public int apply3_school3 {  get; set; }
        public int apply3_asst_school1 {  get; set; }
        public int apply3_asst_school2 {  get; set; }
        public int apply3_asst_school3 {  get; set; }
        public int apply4_school1 {  get; set; }
        public int apply4_school2 {  get; set; }
        public int apply4_school3 {  get; set; }
        public int apply4_asst_school1 {  get; set; }
        public int apply4_asst_school2 {  get; set; }
        public int apply4_asst_school3 {  get; set; }
        /// <summary>
        /// Only the living parts carry a string theme, which stays null until set, while the int
        /// fields beside it default to 0.
        /// </summary>
        public string living1_theme {  get; set; }
        public int living1_time {  get; set; }
        public int living1 {  get; set; }
        public string living2_theme {  get; set; }
        public int living2_time {  get; set; }
        public int living2 {  get; set; }
  
        public int cbs_conductor {  get; set; }
        public int cbs_reader {  get; set; }
    }
}
