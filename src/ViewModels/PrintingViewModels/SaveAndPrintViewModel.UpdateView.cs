/*
 * Builds the filter label, decides on the unsubmitted-reports warning, and refreshes the bindings
 * of the save-and-print view for the selected report. Both GetSelectedFilterText and
 * ShowLast12MonthsSubmittedToBranchWarning read selections held on JWSchedulerDataObject and on
 * this view model, so their results follow whatever the user last picked. UpdateView re-raises
 * change notifications for every selection-dependent flag and list so bound controls re-read them.
 * It also keeps two selections consistent with the new report: it clears SendIndividually when
 * that option no longer applies, and it pins the field service group for restricted users.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System;
using System.Linq;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    /// <summary>
    /// ViewModel for SaveAndPrintView xaml
    /// </summary>
    internal partial class SaveAndPrintViewModel : MicroMvvm.ObservableObject
    {
        /// <summary>
        /// Joins the group name, person filter and assignment filter with " - " into one label;
        /// passing censor as false drops the group prefix, so only the filter parts remain.
        /// </summary>
        private string GetSelectedFilterText(bool censor = true)
        {
            var mainFilter = "";
            if (censor)
            {
                // Group index 0 is labelled with the localized all-groups text rather than looked
                // up by name, e.g. index 0 with person filter "Publishers" gives "<AllGroups> -
                // Publishers".
                if (JWSchedulerDataObject.SelectedGroupIndex == 0)
                {
                    mainFilter += JWSchedulerDataObject.CongregationLanguageUI.AllGroups + " - ";
                }
                else
                {
                    mainFilter += JWSchedulerDataObject.FieldServiceGroupsListWithAll[JWSchedulerDataObject.SelectedGroupIndex].Name + " - ";
                }
            }

            mainFilter += JWSchedulerDataObject.PersonsViewFiltersCongregationUI[JWSchedulerDataObject.SelectedPersonFilter];

            // An assignment filter index of 0 adds nothing, so the label ends after the person
            // filter.
            if (JWSchedulerDataObject.SelectedAssignFilter != 0)
            {
                mainFilter += " - " + JWSchedulerDataObject.PersonsAssignFiltersCongregationUI[JWSchedulerDataObject.SelectedAssignFilter];
            }

            return mainFilter;
        }

        /// <summary>
        /// Picks the last month of a twelve-month window according to the report type, then reports
        /// whether any congregation field service report in that window is still unsubmitted;
        /// report types not listed, or a missing month or year, return false.
        /// </summary>
        private bool ShowLast12MonthsSubmittedToBranchWarning()
        {
            DateTime? endMonth = null;
            if (SelectedReportType == ReportTypes.S21PublisherCardsForCO)
            {
                // Uses the newest report marked as submitted as the window end; with none
                // submitted this is null and the method returns false.
                endMonth = JWSchedulerDataObject.CongregationFieldServiceReports.OrderByDescending(x => x.Date).FirstOrDefault(x => x.Submitted)?.Date;
            }
            else if (SelectedReportType == ReportTypes.CongregationSummary && SelectedMonth != null)
            {
                endMonth = SelectedMonth.Date;
            }
            else if (SelectedReportType == ReportTypes.CongregationFieldServiceSummary && SelectedMonth != null)
            {
                endMonth = SelectedMonth.Date;
            }
            else if (SelectedReportType == ReportTypes.S10CongregationAnalysisReport && SelectedYear != null)
            {
                // The analysis report ends its window at August 1 of the selected year, so it
                // covers September of the previous year through August.
                endMonth = new DateTime(SelectedYear.Number, 8, 1);
            }

            // A default DateTime is treated the same as no date, so no window is checked.
            if (endMonth == null || endMonth == DateTime.MinValue)
            {
                return false;
            }

            // AddMonths(-11) plus inclusive bounds gives twelve months, e.g. an August end covers
            // the previous September through August; comparing .Date ignores any time of day.
            return JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date >= endMonth.Value.AddMonths(-11).Date && x.Date.Date <= endMonth.Value.Date && !x.Submitted);
        }

        /// <summary>
        /// Called after the report selection changes; each RaisePropertyChanged makes the view
        /// re-query a computed property, so leaving a name out here would leave that control stale.
        /// </summary>
        private void UpdateView()
        {
            RaisePropertyChanged(nameof(IsReportSelected));

            RaisePropertyChanged(nameof(IsFieldServiceGroupsSelected));
            RaisePropertyChanged(nameof(IsOtherGroupsSelected));
            RaisePropertyChanged(nameof(IsWeeklyOverviewSelected));
            RaisePropertyChanged(nameof(IsWeeklyOverviewSelectedAndIncludeFSGroups));

            RaisePropertyChanged(nameof(IsCongregationFieldServiceSummarySelected));
            RaisePropertyChanged(nameof(IsS88MeetingAttendanceRecordSelected));

            RaisePropertyChanged(nameof(IsTerritoryAssignmentRecordsSelected));
            RaisePropertyChanged(nameof(IsTerritoryCoverageSelected));

            RaisePropertyChanged(nameof(IsTerritoryCardsSelected));
            RaisePropertyChanged(nameof(IsTerritoryAddressesSelected));
            RaisePropertyChanged(nameof(IsLetterWritingMapsSelected));
            RaisePropertyChanged(nameof(IsPhoneWitnessingMapsSelected));

            RaisePropertyChanged(nameof(IsTerritoryNotesSelected));

            RaisePropertyChanged(nameof(IsS21PublisherCardsSelected));

            RaisePropertyChanged(nameof(IsMissingReportsSelected));
            RaisePropertyChanged(nameof(IsPioneersSelected));
            RaisePropertyChanged(nameof(IsEmergencyContactListCondensedSelected));

            RaisePropertyChanged(nameof(IsPersonContactInformation));
            RaisePropertyChanged(nameof(IsPersonsSpiritualSummary));
            RaisePropertyChanged(nameof(IsPersonDetailedInformationSelected));

            RaisePropertyChanged(nameof(IsCOPublisherCardsSelected));

            RaisePropertyChanged(nameof(IsPersonAwayPeriods));

            RaisePropertyChanged(nameof(IsCongregationResponsibilitiesByPersonSelected));

            RaisePropertyChanged(nameof(IsPersonsWithPrintedPublicationsSelected));
            RaisePropertyChanged(nameof(IsAssignmentSlipsSelected));

            RaisePropertyChanged(nameof(IsPublicTalkScheduleSelected));
            RaisePropertyChanged(nameof(IsPublicSpeakersListSelected));
            RaisePropertyChanged(nameof(IsPublicSpeakersAvailabilitySelected));
            RaisePropertyChanged(nameof(IsAwayPublicTalksListSelected));
            RaisePropertyChanged(nameof(IsUpcomingPublicSpeakersSelected));
            RaisePropertyChanged(nameof(IsVisitingSpeakerInvitationsSelected));
            RaisePropertyChanged(nameof(IsPublicSpeakersExchangeSummarySelected));
            RaisePropertyChanged(nameof(IsPublicSpeakersExchangeHistorySelected));

            RaisePropertyChanged(nameof(IsFieldServiceScheduleSelected));
            RaisePropertyChanged(nameof(IsPublicWitnessingScheduleSelected));
            RaisePropertyChanged(nameof(IsFSGroupsSelectedAndIncludeFSMeetings));

            RaisePropertyChanged(nameof(IsDutiesScheduleSelected));
            RaisePropertyChanged(nameof(IsCleaningScheduleSelected));
            RaisePropertyChanged(nameof(IsCircuitOverseerVisitScheduleSelected));

            RaisePropertyChanged(nameof(ShowNoNextCOVisit));

            RaisePropertyChanged(nameof(CanSendIndividually));

            // Runs after CanSendIndividually is re-raised, so a send-individually choice made for
            // an earlier report does not stay on when the new report does not allow it.
            if (!CanSendIndividually)
            {
                SendIndividually = false;
            }

            RaisePropertyChanged(nameof(IsEmergencyContactListSelected));
            RaisePropertyChanged(nameof(IsPersonListSelected));

            RaisePropertyChanged(nameof(ReportNeedsYears));
            RaisePropertyChanged(nameof(ReportNeedsMonth));
            RaisePropertyChanged(nameof(ReportNeedsMultipleMonths));
            RaisePropertyChanged(nameof(ReportNeedsWeeks));
            // The month and week lists are re-raised with the flags, so their contents are rebuilt
            // for the new report type.
            RaisePropertyChanged(nameof(MonthsList));
            RaisePropertyChanged(nameof(Weeks));

            RaisePropertyChanged(nameof(ShowCongregationsFilter));
            RaisePropertyChanged(nameof(ShowCongregationsNoSelfFilter));
            RaisePropertyChanged(nameof(ShowCongregationsNoAllNoSelfFilter));

            RaisePropertyChanged(nameof(ReportNeedsTerritories));

            RaisePropertyChanged(nameof(CanSelectLanguageGroup));
            RaisePropertyChanged(nameof(CanSelectFieldServiceGroup));
            RaisePropertyChanged(nameof(CanSelectPersons));
            RaisePropertyChanged(nameof(ShowNameFormat));

            RaisePropertyChanged(nameof(CanSeparateByGroup));
            RaisePropertyChanged(nameof(TemplatesAvailable));

            RaisePropertyChanged(nameof(PreventChangeFieldServiceGroup));
            // For restricted users the group selection is forced to the group whose ID matches
            // UserAccess.PublisherRecordsGroupID; FindIndex returns -1 when no entry in the list
            // has that ID.
            if (PreventChangeFieldServiceGroup)
            {
                JWSchedulerDataObject.SelectedGroupIndex = JWSchedulerDataObject.FieldServiceGroupsListWithAll.FindIndex(x => x.ID == JWSchedulerDataObject.UserAccess.PublisherRecordsGroupID);
            }
        }
    }
}
