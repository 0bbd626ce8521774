/*
 * Plain mutable pair of doubles, X and Y, without change notification.
 */
namespace JW_Scheduler.Models
{
    public class Coordinates
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
