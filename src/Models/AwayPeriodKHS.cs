/*
 * Holds an int member key, a name and two unparsed string date bounds, with no logic.
 */
namespace JW_Scheduler.Models
{
    public class AwayPeriodKHS
    {
        public int memberId { get; set; }
        public string name { get; set; }
        public string AwayDateFrom { get; set; }
        public string AwayDateTo { get; set; }
    }
}
