/*
 * Plain holder for a name and a count, with no behavior.
 */
namespace JW_Scheduler.Models
{
    public class DataToRestore
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }
}
