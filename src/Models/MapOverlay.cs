/*
 * A map overlay's ID and name, with no change notification.
 */
namespace JW_Scheduler.Models
{
    public class MapOverlay
    {
        public int ID { get; set; }
        public string Name { get; set; } = "";
    }
}
