/*
 * A person's ID, names, warning text, away flag and optional most recent assignment date, held for
 * display.
 */
using System;

namespace JW_Scheduler.Models
{
    public class PersonDisplay
    {
        public int PersonID { get; set; }
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public string WarningText { get; set; } = "";
        public bool IsAway { get; set; }
        public DateTime? RecentAssignmentDate { get; set; }
    }
}
