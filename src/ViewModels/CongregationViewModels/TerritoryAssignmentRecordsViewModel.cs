/*
 * Internal view model holding no state; its constructor does nothing.
 */
using JW_Scheduler.Models;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    internal class TerritoryAssignmentRecordsViewModel
    {
        public TerritoryAssignmentRecordsViewModel()
        {

        }
    }
}
