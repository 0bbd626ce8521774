/*
 * Chooses which template a save-and-print run starts with, and what the saved report file is
 * called. GetDefaultTemplate asks GetLastTemplateName for the template name stored in the settings
 * under the current SelectedReportType, then looks that name up in TemplatesAvailable, falling
 * back to the first available template. GetReportName turns the selected template's name into a
 * usable file name and falls back to the report type's enum name when nothing usable is left. Both
 * methods read SelectedReportType and SelectedTemplate as they stand at the moment of the call, so
 * their results follow whatever the view has selected. IsProcessingName only reports whether
 * ProcessingName holds visible text.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using System.IO;
using System.Linq;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    internal partial class SaveAndPrintViewModel : MicroMvvm.ObservableObject
    {
        #region Methods

        /// <summary>
        /// True only when ProcessingName has at least one non-whitespace character; null, "" and "
        /// " all give false, so a name made of blanks counts as no name.
        /// </summary>
        public bool IsProcessingName
        {
            get => !string.IsNullOrWhiteSpace(ProcessingName);
        }

        /// <summary>
        /// The template last used for the selected report (SaveDefaultTemplate), else the first one available
        /// </summary>
        private Template GetDefaultTemplate()
        {
            // The name depends only on SelectedReportType; a report type with no case below yields
            // "", which matches only a template whose Name is exactly "".
            string lastTemplateName = GetLastTemplateName();

            // Two-step fallback: an exact, case-sensitive name match first; if the remembered
            // template was renamed or deleted, the first template in the list; if
            // TemplatesAvailable is empty, null. Example: the remembered name is "My layout" but
            // the list holds only "Standard" and "Compact", so "Standard" is returned.
            return TemplatesAvailable.FirstOrDefault(x => x.Name == lastTemplateName) ?? TemplatesAvailable.FirstOrDefault();
        }

        /// <summary>
        /// Each report type reads its own "Last…" settings property, so every report remembers its
        /// template independently of the others.
        /// </summary>
        private string GetLastTemplateName()
        {
            // A new ReportTypes member needs its own case here and a settings property to read;
            // without one it falls to the default branch, returns "", and GetDefaultTemplate then
            // starts that report on the first available template.
            switch (SelectedReportType)
            {
                case ReportTypes.WeeklyOverview:
                    return JWSchedulerDataObject.Settings.LastWeeklyOverview;

                case ReportTypes.FieldServiceGroups:
                    return JWSchedulerDataObject.Settings.LastFieldServiceGroups;

                case ReportTypes.OtherGroups:
                    return JWSchedulerDataObject.Settings.LastOtherGroups;

                case ReportTypes.CongregationResponsibilities:
                    return JWSchedulerDataObject.Settings.LastCongregationResponsibilities;

                case ReportTypes.CongregationAnnouncements:
                    return JWSchedulerDataObject.Settings.LastCongregationAnnouncements;

                case ReportTypes.CongregationEvents:
                    return JWSchedulerDataObject.Settings.LastCongregationEvents;

                case ReportTypes.CongregationSummary:
                    return JWSchedulerDataObject.Settings.LastCongregationSummary;

                case ReportTypes.TerritoryAssignmentRecords:
                    return JWSchedulerDataObject.Settings.LastTerritoryAssignmentRecords;

                case ReportTypes.TerritoriesAssigned:
                    return JWSchedulerDataObject.Settings.LastTerritoriesAssigned;

                case ReportTypes.AvailableTerritories:
                    return JWSchedulerDataObject.Settings.LastAvailableTerritories;

                case ReportTypes.TerritoryCoverage:
                    return JWSchedulerDataObject.Settings.LastTerritoryCoverage;

                case ReportTypes.TerritoryCards:
                    return JWSchedulerDataObject.Settings.LastTerritoryCards;

                case ReportTypes.TerritoryAddresses:
                    return JWSchedulerDataObject.Settings.LastTerritoryAddresses;

                case ReportTypes.LetterWritingMaps:
                    return JWSchedulerDataObject.Settings.LastLetterWritingMaps;

                case ReportTypes.PhoneWitnessingMaps:
                    return JWSchedulerDataObject.Settings.LastPhoneWitnessingMaps;

                case ReportTypes.TerritoryNotes:
                    return JWSchedulerDataObject.Settings.LastTerritoryNotes;

                case ReportTypes.AddressNotesFromPublishers:
                    return JWSchedulerDataObject.Settings.LastAddressNotesFromPublishers;

                case ReportTypes.Campaigns:
                    return JWSchedulerDataObject.Settings.LastCampaigns;

                case ReportTypes.LiteratureRequests:
                    return JWSchedulerDataObject.Settings.LastLiteratureRequests;

                case ReportTypes.LiteratureRequestsRecurring:
                    return JWSchedulerDataObject.Settings.LastLiteratureRequestsRecurring;

                case ReportTypes.AllAssignmentsAndDutiesByPerson:
                    return JWSchedulerDataObject.Settings.LastAllAssignmentsAndDutiesByPerson;

                case ReportTypes.S10CongregationAnalysisReport:
                    return JWSchedulerDataObject.Settings.LastS10CongregationAnalysisReport;

                case ReportTypes.S21PublisherCards:
                    return JWSchedulerDataObject.Settings.LastS21PublisherCards;

                case ReportTypes.S21PublisherCardsForCO:
                    return JWSchedulerDataObject.Settings.LastS21PublisherCardsForCO;

                case ReportTypes.GroupFieldServiceReportsCollection:
                    return JWSchedulerDataObject.Settings.LastGroupFieldServiceReportsCollection;

                case ReportTypes.CongregationFieldServiceSummary:
                    return JWSchedulerDataObject.Settings.LastCongregationFieldServiceSummary;

                case ReportTypes.GroupFieldServiceSummary:
                    return JWSchedulerDataObject.Settings.LastGroupFieldServiceSummary;

                case ReportTypes.PublishersFieldServiceSummary:
                    return JWSchedulerDataObject.Settings.LastPublishersFieldServiceSummary;

                // The settings property name does not follow the enum name here (JWOrgSummary
                // reads LastPublisherJWOrgSummary); the mapping is set by each case, not by a
                // naming pattern.
                case ReportTypes.JWOrgSummary:
                    return JWSchedulerDataObject.Settings.LastPublisherJWOrgSummary;

                case ReportTypes.MissingReports:
                    return JWSchedulerDataObject.Settings.LastMissingReports;

                case ReportTypes.Pioneers:
                    return JWSchedulerDataObject.Settings.LastPioneers;

                case ReportTypes.RegularPioneerHours:
                    return JWSchedulerDataObject.Settings.LastRegularPioneerHours;

                case ReportTypes.Baptised1Year:
                    return JWSchedulerDataObject.Settings.LastBaptised1Year;

                case ReportTypes.PersonList:
                    return JWSchedulerDataObject.Settings.LastPersonList;

                case ReportTypes.PersonContactInformation:
                    return JWSchedulerDataObject.Settings.LastPersonContactInformation;

                case ReportTypes.PersonDetailedInformation:
                    return JWSchedulerDataObject.Settings.LastPersonDetailedInformation;

                case ReportTypes.PersonInformationCheck:
                    return JWSchedulerDataObject.Settings.LastPersonInformationCheck;

                case ReportTypes.PersonsMissingInformation:
                    return JWSchedulerDataObject.Settings.LastPersonsMissingInformation;

                case ReportTypes.PersonsSpiritualSummary:
                    return JWSchedulerDataObject.Settings.LastPersonsSpiritualSummary;

                case ReportTypes.EmergencyContactList:
                    return JWSchedulerDataObject.Settings.LastEmergencyContactList;

                case ReportTypes.EmergencyContactListCondensed:
                    return JWSchedulerDataObject.Settings.LastEmergencyContactListCondensed;

                case ReportTypes.PersonAwayPeriods:
                    return JWSchedulerDataObject.Settings.LastPersonAwayPeriods;

                // LastLastVisited is the "Last" prefix applied to the LastVisited report's own
                // name.
                case ReportTypes.LastVisited:
                    return JWSchedulerDataObject.Settings.LastLastVisited;

                case ReportTypes.CongregationResponsibilitiesByPerson:
                    return JWSchedulerDataObject.Settings.LastCongregationResponsibilitiesByPerson;

                case ReportTypes.UserAccess:
                    return JWSchedulerDataObject.Settings.LastUserAccess;

                case ReportTypes.ApprovedAssignmentsAndDutiesByPerson:
                    return JWSchedulerDataObject.Settings.LastApprovedAssignmentsAndDutiesByPerson;

                case ReportTypes.DutiesPersonList:
                    return JWSchedulerDataObject.Settings.LastDutiesPersonList;

                case ReportTypes.WeekendAssignmentsPersonList:
                    return JWSchedulerDataObject.Settings.LastWeekendAssignmentsPersonList;

                case ReportTypes.FieldServiceAssignmentsPersonList:
                    return JWSchedulerDataObject.Settings.LastFieldServiceAssignmentsPersonList;

                case ReportTypes.AppPersons:
                    return JWSchedulerDataObject.Settings.LastAppPersons;

                case ReportTypes.PersonsWithPrintedPublications:
                    return JWSchedulerDataObject.Settings.LastPersonsWithPrintedPublications;

                case ReportTypes.PersonsWithKingdomHallKey:
                    return JWSchedulerDataObject.Settings.LastPersonsWithKingdomHallKey;

                case ReportTypes.LifeAndMinistrySchedule:
                    return JWSchedulerDataObject.Settings.LastLifeAndMinistrySchedule;

                case ReportTypes.ChairmanOutline:
                    return JWSchedulerDataObject.Settings.LastChairmanOutline;

                case ReportTypes.AssignmentSlips:
                    return JWSchedulerDataObject.Settings.LastAssignmentSlips;

                case ReportTypes.SchoolWorksheets:
                    return JWSchedulerDataObject.Settings.LastSchoolWorksheets;

                case ReportTypes.ApprovedCLMAssignmentsByPerson:
                    return JWSchedulerDataObject.Settings.LastApprovedCLMAssignmentsByPerson;

                case ReportTypes.SchoolUsageHistory:
                    return JWSchedulerDataObject.Settings.LastSchoolUsageHistory;

                case ReportTypes.NonSchoolUsageHistory:
                    return JWSchedulerDataObject.Settings.LastNonSchoolUsageHistory;

                case ReportTypes.LocalNeeds:
                    return JWSchedulerDataObject.Settings.LastLocalNeeds;

                case ReportTypes.PublicTalkSchedule:
                    return JWSchedulerDataObject.Settings.LastPublicTalkSchedule;

                case ReportTypes.PublicTalkAssignments:
                    return JWSchedulerDataObject.Settings.LastPublicTalkAssignments;

                case ReportTypes.AwayPublicTalksList:
                    return JWSchedulerDataObject.Settings.LastAwayPublicTalksList;

                case ReportTypes.UpcomingPublicSpeakers:
                    return JWSchedulerDataObject.Settings.LastUpcomingPublicSpeakers;

                case ReportTypes.VisitingSpeakerInvitations:
                    return JWSchedulerDataObject.Settings.LastVisitingSpeakerInvitations;

                case ReportTypes.PublicSpeakersList:
                    return JWSchedulerDataObject.Settings.LastPublicSpeakersList;

                case ReportTypes.PublicSpeakersAvailability:
                    return JWSchedulerDataObject.Settings.LastPublicSpeakersAvailability;

                case ReportTypes.PublicTalkHistory:
                    return JWSchedulerDataObject.Settings.LastPublicTalkHistory;

                case ReportTypes.PublicTalkHistoryByPerson:
                    return JWSchedulerDataObject.Settings.LastPublicTalkHistoryByPerson;

                case ReportTypes.PublicSpeakersExchangeSummary:
                    return JWSchedulerDataObject.Settings.LastPublicSpeakersExchangeSummary;

                case ReportTypes.PublicSpeakersExchangeHistory:
                    return JWSchedulerDataObject.Settings.LastPublicSpeakersExchangeHistory;

                case ReportTypes.PublicTalkOutlineAvailability:
                    return JWSchedulerDataObject.Settings.LastPublicTalkOutlineAvailability;

                case ReportTypes.DutiesSchedule:
                    return JWSchedulerDataObject.Settings.LastDutiesSchedule;

                case ReportTypes.CleaningSchedule:
                    return JWSchedulerDataObject.Settings.LastCleaningSchedule;

                case ReportTypes.GardenCareSchedule:
                    return JWSchedulerDataObject.Settings.LastGardenCareSchedule;

                case ReportTypes.DutiesUsageHistory:
                    return JWSchedulerDataObject.Settings.LastDutiesUsageHistory;

                case ReportTypes.MaintenanceCalendar:
                    return JWSchedulerDataObject.Settings.LastMaintenanceCalendar;

                case ReportTypes.MaintenanceScheduleYearly:
                    return JWSchedulerDataObject.Settings.LastMaintenanceScheduleYearly;

                case ReportTypes.MaintenanceScheduleMonthly:
                    return JWSchedulerDataObject.Settings.LastMaintenanceScheduleMonthly;

                case ReportTypes.MaintenanceDutiesByPerson:
                    return JWSchedulerDataObject.Settings.LastMaintenanceDutiesByPerson;

                case ReportTypes.FieldServiceSchedule:
                    return JWSchedulerDataObject.Settings.LastFieldServiceSchedule;

                case ReportTypes.PublicWitnessingSchedule:
                    return JWSchedulerDataObject.Settings.LastPublicWitnessingSchedule;

                case ReportTypes.PublicWitnessingLocationsUtilization:
                    return JWSchedulerDataObject.Settings.LastPublicWitnessingLocationsUtilization;

                case ReportTypes.PublicWitnessingPublishersReservations:
                    return JWSchedulerDataObject.Settings.LastPublicWitnessingPublishersReservations;

                case ReportTypes.CircuitOverseerReport:
                    return JWSchedulerDataObject.Settings.LastCircuitOverseerReport;

                // Another case whose settings property name differs from the enum member:
                // CircuitOverseerVisitSchedule reads LastCOVisitSchedule.
                case ReportTypes.CircuitOverseerVisitSchedule:
                    return JWSchedulerDataObject.Settings.LastCOVisitSchedule;

                case ReportTypes.CODetailsHostShepherdingMeals:
                    return JWSchedulerDataObject.Settings.LastCODetailsHostShepherdingMeals;

                case ReportTypes.COListScheduledFieldMinistry:
                    return JWSchedulerDataObject.Settings.LastCOListScheduledFieldMinistry;

                // Report types not listed above get an empty name, which makes GetDefaultTemplate
                // fall back to the first template in the list.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Name of the report file: the selected template's name (without the "* " of custom templates), else the report type
        /// </summary>
        private string GetReportName()
        {
            // With no template selected the name starts as "", which reaches the report-type
            // fallback in the final return.
            string reportName = SelectedTemplate?.Name ?? "";
            // Only the exact two-character prefix star-and-space is removed, and only once; a name
            // such as "*Draft" without the space keeps its star at this step.
            if (reportName.StartsWith("* "))
            {
                // Substring(2) drops exactly the star and the space, e.g. "* Weekly A4" becomes
                // "Weekly A4".
                reportName = reportName.Substring(2);
            }

            // Every character the operating system forbids in file names is deleted rather than
            // replaced, e.g. "Week 1/2: Draft" becomes "Week 12 Draft" once the slash and the
            // colon are removed.
            foreach (char invalidChar in Path.GetInvalidFileNameChars())
            {
                reportName = reportName.Replace(invalidChar.ToString(), "");
            }

            // If only whitespace or forbidden characters remained, the enum member's name is used
            // instead, e.g. "* ???" becomes "" and then "WeeklyOverview" when that report is
            // selected; otherwise leading and trailing spaces are trimmed off.
            return string.IsNullOrWhiteSpace(reportName) ? SelectedReportType.ToString() : reportName.Trim();
        }

        #endregion Methods End
    }
}
