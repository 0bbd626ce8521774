/*
 * Holds one cleaning row: a string date, two T-numbered pairs of G-numbered int ids, each id with
 * its own name string, and a neighbor congregation string. Ids and names are set independently, so
 * nothing keeps a name in step with its id.
 */
namespace JW_Scheduler.Models
{
    public class CleaningKHS
    {
        public string Date { get; set; }
        public int CleaningT1G1ID { get; set; }
        public int CleaningT1G2ID { get; set; }
        public string CleaningT1G1Name { get; set; }
        public string CleaningT1G2Name { get; set; }
        public int CleaningT2G1ID { get; set; }
        public int CleaningT2G2ID { get; set; }
        public string CleaningT2G1Name { get; set; }
        public string CleaningT2G2Name { get; set; }
        public string NeighborCongregation { get; set; }
    }
}
