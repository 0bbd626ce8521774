/*
 * Settable properties the dashboard uses to hold dates, persons and field service groups for six
 * numbered slots in each of several lists, alongside the data object the view model reads from.
 * They are plain auto-properties, so setting one raises no change notice of its own. The view sees
 * new values only after a general refresh such as RefreshStatusDisplay. With nullable checks off,
 * unset Person and FieldServiceGroup slots are null and unset DateTime slots hold
 * DateTime.MinValue.
 */
#nullable disable
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System;
using System.Linq;
using System.Windows.Threading;

namespace JW_Scheduler.ViewModels.MeViewModels
{
    partial class MeViewModel : ObservableObject
    {
        // Second copies of members that stand in ViewModels/MeViewModels/MeViewModel.cs and NW_Scheduler/ViewModels/MeViewModels/MeViewModel.cs (kept out).
        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        /// <summary>
        /// The six-slot pattern matches the lists in MissingInfo: slot 1 is the first entry found
        /// and slots past the end stay at their default.
        /// </summary>
        public DateTime CLMPart1NotScheduledDate { get; set; }
        public DateTime CLMPart2NotScheduledDate { get; set; }
        public DateTime CLMPart3NotScheduledDate { get; set; }
        public DateTime CLMPart4NotScheduledDate { get; set; }
        public DateTime CLMPart5NotScheduledDate { get; set; }
        public DateTime CLMPart6NotScheduledDate { get; set; }
        public DateTime CLMAwayPeriodConflict1Date { get; set; }
        public DateTime CLMAwayPeriodConflict2Date { get; set; }
        public DateTime CLMAwayPeriodConflict3Date { get; set; }
        public DateTime CLMAwayPeriodConflict4Date { get; set; }
        public DateTime CLMAwayPeriodConflict5Date { get; set; }
        public DateTime CLMAwayPeriodConflict6Date { get; set; }
        /// <summary>
        /// These dates are stored per slot, so a slot's date stays valid only as long as the list
        /// it belongs to has not been rebuilt.
        /// </summary>
        public DateTime SecretaryMissingReportDate1 { get; set; }
        public DateTime SecretaryMissingReportDate2 { get; set; }
        public DateTime SecretaryMissingReportDate3 { get; set; }
        public DateTime SecretaryMissingReportDate4 { get; set; }
        public DateTime SecretaryMissingReportDate5 { get; set; }
        public DateTime SecretaryMissingReportDate6 { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted1Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted2Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted3Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted4Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted5Date { get; set; }
        public DateTime CongregationFieldServiceReportNotSubmitted6Date { get; set; }
        /// <summary>
        /// Person slots left unset are null, so the view must treat null as an empty slot.
        /// </summary>
        public Person NotAssignedGroupPerson1 { get; set; }
        public Person NotAssignedGroupPerson2 { get; set; }
        public Person NotAssignedGroupPerson3 { get; set; }
        public Person NotAssignedGroupPerson4 { get; set; }
        public Person NotAssignedGroupPerson5 { get; set; }
        public Person NotAssignedGroupPerson6 { get; set; }
        /// <summary>
        /// Groups are stored by slot in the same way; null marks an empty slot.
        /// </summary>
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant1 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant2 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant3 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant4 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant5 { get; set; }
        public FieldServiceGroup FieldServiceGroupMissingOverseerAssistant6 { get; set; }
    }
}
