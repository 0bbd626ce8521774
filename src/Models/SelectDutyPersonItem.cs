/*
 * Plain row for one candidate in a duty selection list, with flags for away and for parts or
 * duties at this meeting, recently or in future. Text fields default to empty, except WarningText,
 * which starts as null.
 */
using System;

namespace JW_Scheduler.Models
{
    public class SelectDutyPersonItem
    {
        public int PersonID { get; set; }
        public string NeighborCongregationID { get; set; } = "";
        public int GroupID { get; set; }
        public string WarningText { get; set; }
        public bool Away { get; set; }
        public bool WarningPartThisMeeting { get; set; }
        public bool WarningDutyThisMeeting { get; set; }
        public bool WarningDutyFuture { get; set; }
        public bool WarningDutyRecent { get; set; }
        public DateTime? RecentThisDuty { get; set; }
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
    }
}
