/*
 * Internal holder for one assignment row: date, person name, part type, and school starting at 1.
 */
using System;

namespace JW_Scheduler.Models
{
    internal class CLMAssignmentCSV
    {
        public DateTime Date { get; set; }
        public string PersonName { get; set; } = "";
        public string PartType { get; set; } = "";
        public int School { get; set; } = 1;
    }
}
