/*
 * Records one territory assignment with a publisher name string and an int publisher_id that are
 * set independently, plus string out and in dates.
 */
namespace JW_Scheduler.Models
{
    public class TerritoriesKHS
    {
        public string territory { get; set; }
        public string publisher { get; set; }
        public int publisher_id { get; set; }
        public string date_out { get; set; }
        public string date_in { get; set; }
    }
}
