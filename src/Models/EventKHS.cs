/*
 * Holds one event: string from and to dates, an int event_type and a description, with no logic.
 */
namespace JW_Scheduler.Models
{
    public class EventKHS
    {
        public string from_date { get; set; }
        public string to_date { get; set; }
        public int event_type { get; set; }
        public string event_description { get; set; }
    }

}
