/*
 * Holds one duty row: a string date and, for each of seven numbered types, five int slots named
 * av_typeN_id and av_typeN_id1 through av_typeN_id4, 35 slots in all. Every slot defaults to 0
 * when not set.
 */
namespace JW_Scheduler.Models
{
    public class DutiesKHS
    {
        public string date { get; set; }
        /// <summary>
        /// The unsuffixed av_type1_id is a separate slot from av_type1_id1, so each type has five
        /// holders, not four.
        /// </summary>
        public int av_type1_id { get; set; }
        public int av_type1_id1 { get; set; }
        public int av_type1_id2 { get; set; }
        public int av_type1_id3 { get; set; }
        public int av_type1_id4 { get; set; }
        public int av_type2_id { get; set; }
        public int av_type2_id1 { get; set; }
        public int av_type2_id2 { get; set; }
        public int av_type2_id3 { get; set; }
        public int av_type2_id4 { get; set; }
        public int av_type3_id { get; set; }
        public int av_type3_id1 { get; set; }
        public int av_type3_id2 { get; set; }
        public int av_type3_id3 { get; set; }
        public int av_type3_id4 { get; set; }
        public int av_type4_id { get; set; }
        public int av_type4_id1 { get; set; }
        public int av_type4_id2 { get; set; }
        public int av_type4_id3 { get; set; }
        public int av_type4_id4 { get; set; }
        public int av_type5_id { get; set; }
        public int av_type5_id1 { get; set; }
        public int av_type5_id2 { get; set; }
        public int av_type5_id3 { get; set; }
        public int av_type5_id4 { get; set; }
        public int av_type6_id { get; set; }
        public int av_type6_id1 { get; set; }
        public int av_type6_id2 { get; set; }
        public int av_type6_id3 { get; set; }
        public int av_type6_id4 { get; set; }
        /// <summary>
        /// Type 7 is the last. Another type would need five more properties in the same pattern,
        /// and the names in CongregationKHS stop at duty_av_type7_name.
        /// </summary>
        public int av_type7_id { get; set; }
        public int av_type7_id1 { get; set; }
        public int av_type7_id2 { get; set; }
        public int av_type7_id3 { get; set; }
        public int av_type7_id4 { get; set; }
    }
}
