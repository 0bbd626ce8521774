/*
 * Holds one monthly report row keyed by an int member key and a yearMonth string. hours is a float
 * that allows fractions, while credithours is an int, so fractional credit cannot be stored.
 */
namespace JW_Scheduler.Models
{
    public class PublisherReportKHS
    {
        public int memberId { get; set; }
        public string name { get; set; }
        public string yearMonth { get; set; }
        public string remarks { get; set; }
        public bool sharedinministry { get; set; }
        public int studies { get; set; }
        public float hours { get; set; }
        public int credithours { get; set; }
        public int par { get; set; }
    }
}
