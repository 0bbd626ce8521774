/*
 * Finds the upcoming circuit overseer visit among the congregation events and stores it in
 * NextCOVisit, or null when there is none.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Linq;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    internal partial class SaveAndPrintViewModel : ObservableObject
    {
        private void SetNextCOVisit()
        {
            // Takes the first match in list order, and events that started up to seven days ago
            // still match: run on the 10th, a visit starting on the 3rd qualifies.
            NextCOVisit = JWSchedulerDataObject.CongregationEventsList.FirstOrDefault(x =>
            x.StartDate.HasValue && x.StartDate.Value.Date >= DateTime.Now.AddDays(-7).Date &&
            x.Type == EventTypes.CircuitOverseer);
        }
    }
}
