/*
 * Plain holder for a year number and whether it is selected.
 */
namespace JW_Scheduler.Models
{
    internal class Year
    {
        public int Number { get; set; }
        public bool IsSelected { get; set; }

    }
}
