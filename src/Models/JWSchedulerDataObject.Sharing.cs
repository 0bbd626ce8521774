using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using MicroMvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace JW_Scheduler.Models
{
    /// <summary>
    /// Members that congregation sharing (SharingConnector, CongregationSharingHelpers) calls: the congregation objects,
    /// and add/update, clear and timestamp members of the shared lists, following AddUpdateOtherGroup / ClearAllOtherGroups /
    /// UpdateAllOtherGroupsTimestamp (JWSchedulerDataObject.OtherGroupsFamiliesAndCircuits.cs) and, for the territory lists split into
    /// three groups by ID, AddUpdateTerritoryAddressApartment.
    /// </summary>
    public partial class JWSchedulerDataObject : ObservableObject
    {
        /// <summary>
        /// Fourteen digits laid out year, month, day, hour, minute, second in UTC, so numeric order
        /// matches time order. The clock time 14:07:09 ends the number in 140709. The value stays
        /// far below long.MaxValue.
        /// </summary>
        private static long SharingTimestampNow() => long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));

        #region Congregation objects

        #endregion Congregation objects

        #region Shared lists

        #endregion Shared lists

        #region Territories and territory addresses (three shared groups by the first digit of the ID)

        /// <summary>
        /// Whether the territory is assigned now (assigned and not completed): only such territories go to the app.
        /// </summary>
        private bool IsTerritoryAssigned(int territoryID)
        {
            // Deleted assignments never count. An assignment with no DateAssigned does not count
            // even if it has no completion date. One matching assignment is enough.
            return TerritoryAssignments.Any(x => !x.Deleted && x.TerritoryID == territoryID && x.DateAssigned.HasValue && !x.DateCompleted.HasValue);
        }

        #endregion Territories and territory addresses
    }
}
