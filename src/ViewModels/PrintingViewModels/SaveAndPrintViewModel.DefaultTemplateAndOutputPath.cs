/*
 * Stores the template name chosen for the current report type in shared settings, asks the user
 * where to write the report, and decides whether a warning should halt report generation. All
 * three methods branch on SelectedReportType and read or write JWSchedulerDataObject.
 * SaveDefaultTemplate maps each report type to its own settings property. GetOutputFilePath shows
 * either a folder picker or a save-file dialog whose extension follows the configured output
 * format, and returns an empty string when no path is chosen. ShowWarningAndStop checks how many
 * congregation field service reports have been submitted, and it raises its dialogs, like the
 * error view, through the application Dispatcher so they appear on the UI thread.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    internal partial class SaveAndPrintViewModel : MicroMvvm.ObservableObject
    {
        #region Methods

        /// <summary>
        /// Remembers selectedTemplateName as the last-used template for whichever report type is
        /// currently selected, by writing it to the matching property on
        /// JWSchedulerDataObject.Settings. The value is stored exactly as passed: nothing here
        /// checks it for null or emptiness, or checks that the template exists. Nothing is returned
        /// and nothing is saved to disk here. Later reads of the same settings property see the new
        /// name.
        /// </summary>
        private void SaveDefaultTemplate(string selectedTemplateName)
        {
            // Each report type has its own settings slot, so choosing a template for one report
            // never changes the remembered template of another. A report type with no case below
            // falls to the default branch and stores nothing.
            switch (SelectedReportType)
            {
                case ReportTypes.WeeklyOverview:
                    // Each case follows one pattern: the property is the report type's name with a
                    // Last prefix. The exceptions are marked where they occur, so search by
                    // property name when tracing a value back here.
                    JWSchedulerDataObject.Settings.LastWeeklyOverview = selectedTemplateName;
                    break;

                case ReportTypes.FieldServiceGroups:
                    JWSchedulerDataObject.Settings.LastFieldServiceGroups = selectedTemplateName;
                    break;

                case ReportTypes.OtherGroups:
                    JWSchedulerDataObject.Settings.LastOtherGroups = selectedTemplateName;
                    break;

                case ReportTypes.CongregationResponsibilities:
                    JWSchedulerDataObject.Settings.LastCongregationResponsibilities = selectedTemplateName;
                    break;

                case ReportTypes.CongregationAnnouncements:
                    JWSchedulerDataObject.Settings.LastCongregationAnnouncements = selectedTemplateName;
                    break;

                case ReportTypes.CongregationEvents:
                    JWSchedulerDataObject.Settings.LastCongregationEvents = selectedTemplateName;
                    break;

                case ReportTypes.CongregationSummary:
                    JWSchedulerDataObject.Settings.LastCongregationSummary = selectedTemplateName;
                    break;

                case ReportTypes.TerritoryAssignmentRecords:
                    JWSchedulerDataObject.Settings.LastTerritoryAssignmentRecords = selectedTemplateName;
                    break;

                case ReportTypes.TerritoriesAssigned:
                    JWSchedulerDataObject.Settings.LastTerritoriesAssigned = selectedTemplateName;
                    break;

                case ReportTypes.AvailableTerritories:
                    JWSchedulerDataObject.Settings.LastAvailableTerritories = selectedTemplateName;
                    break;

                case ReportTypes.TerritoryCoverage:
                    JWSchedulerDataObject.Settings.LastTerritoryCoverage = selectedTemplateName;
                    break;

                case ReportTypes.TerritoryCards:
                    JWSchedulerDataObject.Settings.LastTerritoryCards = selectedTemplateName;
                    break;

                case ReportTypes.TerritoryAddresses:
                    JWSchedulerDataObject.Settings.LastTerritoryAddresses = selectedTemplateName;
                    break;

                case ReportTypes.LetterWritingMaps:
                    JWSchedulerDataObject.Settings.LastLetterWritingMaps = selectedTemplateName;
                    break;

                case ReportTypes.PhoneWitnessingMaps:
                    JWSchedulerDataObject.Settings.LastPhoneWitnessingMaps = selectedTemplateName;
                    break;

                case ReportTypes.TerritoryNotes:
                    JWSchedulerDataObject.Settings.LastTerritoryNotes = selectedTemplateName;
                    break;

                case ReportTypes.AddressNotesFromPublishers:
                    JWSchedulerDataObject.Settings.LastAddressNotesFromPublishers = selectedTemplateName;
                    break;

                case ReportTypes.Campaigns:
                    JWSchedulerDataObject.Settings.LastCampaigns = selectedTemplateName;
                    break;

                case ReportTypes.LiteratureRequests:
                    JWSchedulerDataObject.Settings.LastLiteratureRequests = selectedTemplateName;
                    break;

                case ReportTypes.LiteratureRequestsRecurring:
                    JWSchedulerDataObject.Settings.LastLiteratureRequestsRecurring = selectedTemplateName;
                    break;

                case ReportTypes.AllAssignmentsAndDutiesByPerson:
                    JWSchedulerDataObject.Settings.LastAllAssignmentsAndDutiesByPerson = selectedTemplateName;
                    break;

                // S10CongregationAnalysisReport has its own slot, separate from the field service
                // summary reports further down.
                case ReportTypes.S10CongregationAnalysisReport:
                    JWSchedulerDataObject.Settings.LastS10CongregationAnalysisReport = selectedTemplateName;
                    break;

                // S21PublisherCards and S21PublisherCardsForCO keep separate remembered templates,
                // even though GetOutputFilePath handles both the same way by asking for a folder
                // rather than a file.
                case ReportTypes.S21PublisherCards:
                    JWSchedulerDataObject.Settings.LastS21PublisherCards = selectedTemplateName;
                    break;

                case ReportTypes.S21PublisherCardsForCO:
                    JWSchedulerDataObject.Settings.LastS21PublisherCardsForCO = selectedTemplateName;
                    break;

                case ReportTypes.GroupFieldServiceReportsCollection:
                    JWSchedulerDataObject.Settings.LastGroupFieldServiceReportsCollection = selectedTemplateName;
                    break;

                case ReportTypes.CongregationFieldServiceSummary:
                    JWSchedulerDataObject.Settings.LastCongregationFieldServiceSummary = selectedTemplateName;
                    break;

                case ReportTypes.GroupFieldServiceSummary:
                    JWSchedulerDataObject.Settings.LastGroupFieldServiceSummary = selectedTemplateName;
                    break;

                case ReportTypes.PublishersFieldServiceSummary:
                    JWSchedulerDataObject.Settings.LastPublishersFieldServiceSummary = selectedTemplateName;
                    break;

                // The enum member is JWOrgSummary but the property written is
                // LastPublisherJWOrgSummary, so the usual naming pattern does not hold for this
                // case.
                case ReportTypes.JWOrgSummary:
                    JWSchedulerDataObject.Settings.LastPublisherJWOrgSummary = selectedTemplateName;
                    break;

                case ReportTypes.MissingReports:
                    JWSchedulerDataObject.Settings.LastMissingReports = selectedTemplateName;
                    break;

                case ReportTypes.Pioneers:
                    JWSchedulerDataObject.Settings.LastPioneers = selectedTemplateName;
                    break;

                case ReportTypes.RegularPioneerHours:
                    JWSchedulerDataObject.Settings.LastRegularPioneerHours = selectedTemplateName;
                    break;

                case ReportTypes.Baptised1Year:
                    JWSchedulerDataObject.Settings.LastBaptised1Year = selectedTemplateName;
                    break;

                case ReportTypes.PersonList:
                    JWSchedulerDataObject.Settings.LastPersonList = selectedTemplateName;
                    break;

                case ReportTypes.PersonContactInformation:
                    JWSchedulerDataObject.Settings.LastPersonContactInformation = selectedTemplateName;
                    break;

                case ReportTypes.PersonDetailedInformation:
                    JWSchedulerDataObject.Settings.LastPersonDetailedInformation = selectedTemplateName;
                    break;

                case ReportTypes.PersonInformationCheck:
                    JWSchedulerDataObject.Settings.LastPersonInformationCheck = selectedTemplateName;
                    break;

                case ReportTypes.PersonsMissingInformation:
                    JWSchedulerDataObject.Settings.LastPersonsMissingInformation = selectedTemplateName;
                    break;

                case ReportTypes.PersonsSpiritualSummary:
                    JWSchedulerDataObject.Settings.LastPersonsSpiritualSummary = selectedTemplateName;
                    break;

                case ReportTypes.EmergencyContactList:
                    JWSchedulerDataObject.Settings.LastEmergencyContactList = selectedTemplateName;
                    break;

                case ReportTypes.EmergencyContactListCondensed:
                    JWSchedulerDataObject.Settings.LastEmergencyContactListCondensed = selectedTemplateName;
                    break;

                case ReportTypes.PersonAwayPeriods:
                    JWSchedulerDataObject.Settings.LastPersonAwayPeriods = selectedTemplateName;
                    break;

                // The report type is itself named LastVisited, so the usual Last prefix produces
                // the doubled property name LastLastVisited.
                case ReportTypes.LastVisited:
                    JWSchedulerDataObject.Settings.LastLastVisited = selectedTemplateName;
                    break;

                case ReportTypes.CongregationResponsibilitiesByPerson:
                    JWSchedulerDataObject.Settings.LastCongregationResponsibilitiesByPerson = selectedTemplateName;
                    break;

                case ReportTypes.UserAccess:
                    JWSchedulerDataObject.Settings.LastUserAccess = selectedTemplateName;
                    break;

                case ReportTypes.ApprovedAssignmentsAndDutiesByPerson:
                    JWSchedulerDataObject.Settings.LastApprovedAssignmentsAndDutiesByPerson = selectedTemplateName;
                    break;

                case ReportTypes.DutiesPersonList:
                    JWSchedulerDataObject.Settings.LastDutiesPersonList = selectedTemplateName;
                    break;

                case ReportTypes.WeekendAssignmentsPersonList:
                    JWSchedulerDataObject.Settings.LastWeekendAssignmentsPersonList = selectedTemplateName;
                    break;

                case ReportTypes.FieldServiceAssignmentsPersonList:
                    JWSchedulerDataObject.Settings.LastFieldServiceAssignmentsPersonList = selectedTemplateName;
                    break;

                case ReportTypes.AppPersons:
                    JWSchedulerDataObject.Settings.LastAppPersons = selectedTemplateName;
                    break;

                case ReportTypes.PersonsWithPrintedPublications:
                    JWSchedulerDataObject.Settings.LastPersonsWithPrintedPublications = selectedTemplateName;
                    break;

                case ReportTypes.PersonsWithKingdomHallKey:
                    JWSchedulerDataObject.Settings.LastPersonsWithKingdomHallKey = selectedTemplateName;
                    break;

                case ReportTypes.LifeAndMinistrySchedule:
                    JWSchedulerDataObject.Settings.LastLifeAndMinistrySchedule = selectedTemplateName;
                    break;

                case ReportTypes.ChairmanOutline:
                    JWSchedulerDataObject.Settings.LastChairmanOutline = selectedTemplateName;
                    break;

                case ReportTypes.AssignmentSlips:
                    JWSchedulerDataObject.Settings.LastAssignmentSlips = selectedTemplateName;
                    break;

                case ReportTypes.SchoolWorksheets:
                    JWSchedulerDataObject.Settings.LastSchoolWorksheets = selectedTemplateName;
                    break;

                case ReportTypes.ApprovedCLMAssignmentsByPerson:
                    JWSchedulerDataObject.Settings.LastApprovedCLMAssignmentsByPerson = selectedTemplateName;
                    break;

                // For this report type no settings property is written, so the chosen template
                // name is dropped and the next session has no remembered choice for it.
                case ReportTypes.S88MeetingAttendanceRecord:
                    break;

                case ReportTypes.SchoolUsageHistory:
                    JWSchedulerDataObject.Settings.LastSchoolUsageHistory = selectedTemplateName;
                    break;

                case ReportTypes.NonSchoolUsageHistory:
                    JWSchedulerDataObject.Settings.LastNonSchoolUsageHistory = selectedTemplateName;
                    break;

                case ReportTypes.LocalNeeds:
                    JWSchedulerDataObject.Settings.LastLocalNeeds = selectedTemplateName;
                    break;

                case ReportTypes.PublicTalkSchedule:
                    JWSchedulerDataObject.Settings.LastPublicTalkSchedule = selectedTemplateName;
                    break;

                case ReportTypes.PublicTalkAssignments:
                    JWSchedulerDataObject.Settings.LastPublicTalkAssignments = selectedTemplateName;
                    break;

                case ReportTypes.AwayPublicTalksList:
                    JWSchedulerDataObject.Settings.LastAwayPublicTalksList = selectedTemplateName;
                    break;

                case ReportTypes.UpcomingPublicSpeakers:
                    JWSchedulerDataObject.Settings.LastUpcomingPublicSpeakers = selectedTemplateName;
                    break;

                case ReportTypes.VisitingSpeakerInvitations:
                    JWSchedulerDataObject.Settings.LastVisitingSpeakerInvitations = selectedTemplateName;
                    break;

                case ReportTypes.PublicSpeakersList:
                    JWSchedulerDataObject.Settings.LastPublicSpeakersList = selectedTemplateName;
                    break;

                case ReportTypes.PublicSpeakersAvailability:
                    JWSchedulerDataObject.Settings.LastPublicSpeakersAvailability = selectedTemplateName;
                    break;

                case ReportTypes.PublicTalkHistory:
                    JWSchedulerDataObject.Settings.LastPublicTalkHistory = selectedTemplateName;
                    break;

                case ReportTypes.PublicTalkHistoryByPerson:
                    JWSchedulerDataObject.Settings.LastPublicTalkHistoryByPerson = selectedTemplateName;
                    break;

                case ReportTypes.PublicSpeakersExchangeSummary:
                    JWSchedulerDataObject.Settings.LastPublicSpeakersExchangeSummary = selectedTemplateName;
                    break;

                case ReportTypes.PublicSpeakersExchangeHistory:
                    JWSchedulerDataObject.Settings.LastPublicSpeakersExchangeHistory = selectedTemplateName;
                    break;

                case ReportTypes.PublicTalkOutlineAvailability:
                    JWSchedulerDataObject.Settings.LastPublicTalkOutlineAvailability = selectedTemplateName;
                    break;

                case ReportTypes.DutiesSchedule:
                    JWSchedulerDataObject.Settings.LastDutiesSchedule = selectedTemplateName;
                    break;

                case ReportTypes.CleaningSchedule:
                    JWSchedulerDataObject.Settings.LastCleaningSchedule = selectedTemplateName;
                    break;

                case ReportTypes.GardenCareSchedule:
                    JWSchedulerDataObject.Settings.LastGardenCareSchedule = selectedTemplateName;
                    break;

                case ReportTypes.DutiesUsageHistory:
                    JWSchedulerDataObject.Settings.LastDutiesUsageHistory = selectedTemplateName;
                    break;

                case ReportTypes.MaintenanceCalendar:
                    JWSchedulerDataObject.Settings.LastMaintenanceCalendar = selectedTemplateName;
                    break;

                case ReportTypes.MaintenanceScheduleYearly:
                    JWSchedulerDataObject.Settings.LastMaintenanceScheduleYearly = selectedTemplateName;
                    break;

                case ReportTypes.MaintenanceScheduleMonthly:
                    JWSchedulerDataObject.Settings.LastMaintenanceScheduleMonthly = selectedTemplateName;
                    break;

                case ReportTypes.MaintenanceDutiesByPerson:
                    JWSchedulerDataObject.Settings.LastMaintenanceDutiesByPerson = selectedTemplateName;
                    break;

                case ReportTypes.FieldServiceSchedule:
                    JWSchedulerDataObject.Settings.LastFieldServiceSchedule = selectedTemplateName;
                    break;

                case ReportTypes.PublicWitnessingSchedule:
                    JWSchedulerDataObject.Settings.LastPublicWitnessingSchedule = selectedTemplateName;
                    break;

                case ReportTypes.PublicWitnessingLocationsUtilization:
                    JWSchedulerDataObject.Settings.LastPublicWitnessingLocationsUtilization = selectedTemplateName;
                    break;

                case ReportTypes.PublicWitnessingPublishersReservations:
                    JWSchedulerDataObject.Settings.LastPublicWitnessingPublishersReservations = selectedTemplateName;
                    break;

                case ReportTypes.CircuitOverseerReport:
                    JWSchedulerDataObject.Settings.LastCircuitOverseerReport = selectedTemplateName;
                    break;

                // The enum member is CircuitOverseerVisitSchedule but the property is the
                // shortened LastCOVisitSchedule, another break from the naming pattern.
                case ReportTypes.CircuitOverseerVisitSchedule:
                    JWSchedulerDataObject.Settings.LastCOVisitSchedule = selectedTemplateName;
                    break;

                case ReportTypes.CODetailsHostShepherdingMeals:
                    JWSchedulerDataObject.Settings.LastCODetailsHostShepherdingMeals = selectedTemplateName;
                    break;

                case ReportTypes.COListScheduledFieldMinistry:
                    JWSchedulerDataObject.Settings.LastCOListScheduledFieldMinistry = selectedTemplateName;
                    break;

                // PersonsNoReport shares the default branch, so it and any enum value without its
                // own case are quietly ignored rather than raising an error.
                case ReportTypes.PersonsNoReport:
                default:
                    break;
            }
        }

        /// <summary>
        /// Asks the user for an output location and returns it, or returns an empty string when the
        /// user cancels or when anything in the method throws. The result is a folder path for the
        /// two S21 publisher card reports and a full file path for every other report type.
        /// </summary>
        private string GetOutputFilePath()
        {
            // The try block covers GetReportName and both dialogs, so any failure in building the
            // suggested name or showing a dialog ends in the catch block, which shows the error
            // view and returns an empty string.
            try
            {
                // GetReportName runs before the branch, so its exceptions are caught even for the
                // folder-picker case, where the name itself is not used.
                var rptName = GetReportName();

                // Open the Browse File dialog and get the report folder path
                if (SelectedReportType == ReportTypes.S21PublisherCardsForCO || SelectedReportType == ReportTypes.S21PublisherCards)
                {
                    // For the two S21 card report types the dialog is a folder picker from the
                    // Windows API Code Pack, and FileName holds the chosen folder rather than a
                    // file.
                    var saveFileDialog = new CommonOpenFileDialog
                    {
                        IsFolderPicker = true
                    };

                    // CommonFileDialogResult is compared with Ok, so Cancel or any other result
                    // yields an empty string.
                    return saveFileDialog.ShowDialog() == CommonFileDialogResult.Ok ? saveFileDialog.FileName : "";
                }
                else
                {
                    // SaveFileDialog from Microsoft.Win32 is used here. FileName is preset to the
                    // report name, so the dialog opens with that name filled in, and the user can
                    // still change it.
                    var saveFileDialog = new SaveFileDialog
                    {
                        FileName = rptName
                    };

                    // check settings.
                    if (JWSchedulerDataObject.Settings.FileOutputFormatIndex == (int)ReportFileFormats.Word)
                    {
                        // FileOutputFormatIndex is a stored int compared with ReportFileFormats
                        // values cast to int, so the enum's order must match the stored index. If
                        // the enum is reordered, saved settings select a different format. The
                        // Word setting gives a .docx default extension and filter.
                        saveFileDialog.DefaultExt = ".docx";
                        saveFileDialog.Filter = "DOCX (.docx)|*.docx";
                    }
                    else if (JWSchedulerDataObject.Settings.FileOutputFormatIndex == (int)ReportFileFormats.PDF)
                    {
                        // The PDF setting restricts the dialog to .pdf files, and DefaultExt
                        // appends .pdf when the user types a name without an extension.
                        saveFileDialog.DefaultExt = ".pdf";
                        saveFileDialog.Filter = "PDF (.pdf)|*.pdf";
                    }
                    else if (JWSchedulerDataObject.Settings.FileOutputFormatIndex == 2)
                    {
                        // An index of 2 sets the PNG filter. This branch compares with a literal
                        // instead of an enum value, so it does not follow changes to
                        // ReportFileFormats.
                        saveFileDialog.DefaultExt = ".png";
                        saveFileDialog.Filter = "PNG (.png)|*.png";
                    }
                    else if (JWSchedulerDataObject.Settings.FileOutputFormatIndex == (int)ReportFileFormats.XPS)
                    {
                        // The XPS setting restricts the dialog to .xps files.
                        saveFileDialog.DefaultExt = ".xps";
                        saveFileDialog.Filter = "XPS (.xps)|*.xps";
                    }

                    // If FileOutputFormatIndex matches none of the branches, DefaultExt and Filter
                    // stay unset, and the dialog accepts any name without adding an extension.
                    // ShowDialog returns a nullable bool, and only true returns the chosen path;
                    // false or null both give an empty string.
                    return saveFileDialog.ShowDialog() == true ? saveFileDialog.FileName : "";
                }                
            }
            catch (Exception ex)
            {
                // Workaround the running from the SaveAndPrint() which is running in its own thread
                // So, the error window is shown on the UI thread
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // The error view is built inside Dispatcher.Invoke, so the window is created
                    // on the UI thread even when this method runs on a worker thread. Invoke is
                    // synchronous, so the calling thread waits until the user closes the view. The
                    // message is the method name followed by ex.ToString(), which includes the
                    // exception type and stack trace.
                    new JW_Scheduler.Views.OtherViews.CustomErrorCrashView("GetOutputFilePath() - " + ex.ToString())
                    {
                        // Owner ties the modal error view to the main window, and DataContext
                        // exposes this view model to the error view's bindings.
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();
                });

                // IsProcessing is cleared so the busy state ends when no path is returned because
                // of an error. This happens only on the exception path, so a normal cancel leaves
                // IsProcessing as it was.
                IsProcessing = false;
                return "";
            }
        }

        /// <summary>
        /// Returns true when report generation should stop and false when it may go ahead. Traced
        /// cases: if the twelve-month warning applies, an informational view is shown and false is
        /// returned. For the circuit overseer report with no submitted reports in the range, true
        /// is returned. For that report with some unsubmitted reports, the user is asked, and true
        /// is returned unless they confirm. In every other case false is returned. Because the
        /// checks form an if/else-if chain, the circuit overseer checks are skipped whenever the
        /// twelve-month warning is shown.
        /// </summary>
        private bool ShowWarningAndStop()
        {
            // Warn if the previous 12 months were not submitted to the branch
            if (ShowLast12MonthsSubmittedToBranchWarning())
            {
                // The lambda returns the dialog result, but Invoke's return value is discarded
                // here. The warning only informs the user, and control falls through to return
                // false, so generation continues after the view is closed.
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    return new JW_Scheduler.Views.OtherViews.CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.Previous12MonthsNotSubmitted)
                    {
                        Owner = System.Windows.Application.Current.MainWindow,
                        DataContext = this
                    }.ShowDialog();
                });
            }
            else if (SelectedReportType == ReportTypes.CircuitOverseerReport)
            {
                // Both sides use .Date, so time of day is ignored and the range includes both
                // ends: a report dated on the end day counts, and one dated the following day does
                // not. Any() stops at the first submitted report found in range.
                if (!JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date >= SelectedStartMonth.Date && x.Date.Date <= SelectedEndMonth.Date && x.Submitted))
                {
                    // This runs only when the range has no submitted congregation report, which
                    // includes the case where the range has no reports at all.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        return new JW_Scheduler.Views.OtherViews.CustomWarningInformationView(JWSchedulerDataObject.ProgramUI.NoCongregationFieldServiceReportsSubmitted)
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this
                        }.ShowDialog();
                    });

                    // Stops generation because the circuit overseer report has no submitted data
                    // in the selected range. The user gets no choice to continue.
                    return true;
                }
                else if (JWSchedulerDataObject.CongregationFieldServiceReports.Any(x => x.Date.Date >= SelectedStartMonth.Date && x.Date.Date <= SelectedEndMonth.Date && !x.Submitted))
                {
                    // At least one report in range is submitted, but this test finds one that is
                    // not. CustomWarningSmallView shows the message with a confirmation question,
                    // and Invoke passes the nullable bool from ShowDialog back to this thread.
                    var rslt = System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        return 
                        new JW_Scheduler.Views.OtherViews.CustomWarningSmallView(JWSchedulerDataObject.ProgramUI.SomeCongregationFieldServiceReportsNotSubmitted, JWSchedulerDataObject.ProgramUI.AreYouSure)
                        {
                            Owner = System.Windows.Application.Current.MainWindow,
                            DataContext = this
                        }.ShowDialog();
                    });

                    // GetValueOrDefault maps null to false, so closing the dialog without
                    // confirming counts as declining. Example: the user confirms, rslt is true,
                    // and the method returns false, so generation continues; the user declines,
                    // rslt is false, and the method returns true, so generation stops.
                    return !rslt.GetValueOrDefault();
                }
            }

            // Reached when no check applied, when the circuit overseer report's range has only
            // submitted reports, or after the informational twelve-month warning.
            return false;
        }

        #endregion Methods End
    }
}
