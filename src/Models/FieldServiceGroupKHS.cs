/*
 * Holds one group: an int id, a name and an int overseer key that defaults to 0.
 */
namespace JW_Scheduler.Models
{
    public class FieldServiceGroupKHS
    {
        public int id { get; set; }
        public string name { get; set; }
        public int overseer { get; set; }
    }
}
