using System;
using System.Linq;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject
    {
        /// <summary>
        /// Date the territory was last completed (the latest completed assignment), or null if it was never completed.
        /// </summary>
        public DateTime? GetTerritoryDateLastCompleted(int territoryID)
        {
            // Max over nullable dates gives null, not an exception, when no completed, non-deleted
            // assignment matches.
            return TerritoryAssignments
                .Where(x => !x.Deleted && x.TerritoryID == territoryID && x.DateCompleted.HasValue)
                .Max(x => x.DateCompleted);
        }
    }
}
