using System;
using System.Linq;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject
    {
        #region Territory Assignments (completion dates)

        /// <summary>
        /// Date the territory was completed, if it is completed now (not assigned again since); null while it is assigned
        /// or when it was never completed.
        /// </summary>
        public DateTime? GetTerritoryDateCurrentlyCompleted(int territoryID)
        {
            // An open assignment hides any earlier completion, so a date is returned only while
            // the territory is not out again.
            if (GetTerritoryDateAssigned(territoryID, false).HasValue)
            {
                return null;
            }

            return GetTerritoryDateLastCompleted(territoryID);
        }

        #endregion
    }
}
