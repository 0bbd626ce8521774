/*
 * Plain row describing one candidate person in a selection list, combining name, gender, privilege
 * and group with away and warning flags.
 */
using JW_Scheduler.UI_Objects.Enums;
using System;

namespace JW_Scheduler.Models
{
    public class SelectCLMPersonItem
    {
        public int PersonID { get; set; }
        public string WarningText { get; set; }
        public bool Away { get; set; }
        public bool WarningPart { get; set; }
        public bool WarningDuty { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Gender Gender { get; set; }
        public Privilege Privilege { get; set; }
        /// <summary>
        /// Null when no recent date is recorded.
        /// </summary>
        public DateTime? RecentDate { get; set; }
        public string RecentDescription { get; set; }
        public string Group { get; set; }
    }
}
