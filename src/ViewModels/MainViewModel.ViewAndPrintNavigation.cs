/*
 * Turns navigation requests from the UI into view changes on the main view model. Each public
 * ICommand wraps a private Execute handler in a MicroMvvm RelayCommand. A handler typically picks
 * a sub-view, switches the main view through a Select...Execute helper, and then narrows the
 * selection. Person, schedule and territory handlers take an optional ID or date from the command
 * parameter and use it to look up an item, either in the shared data object's lists or in the
 * target view model's own collections. Print handlers open the save-and-print view and preset its
 * report category index and report type, and where several properties are set, the order of those
 * assignments matters as noted below.
 */
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.PrintingViewModels;
using JW_Scheduler.ViewModels.ScheduleViewModels;
using JW_Scheduler.ViewModels.TerritoriesViewModels;
using MicroMvvm;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace JW_Scheduler.ViewModels
{
    internal partial class MainViewModel : ObservableObject
    {
        #region Persons view Navigation

        /// <summary>
        /// Selects the emergency sub-view of the persons area before switching the main view to
        /// persons, then optionally selects a person. A personID of 0 (the default) keeps the
        /// current selection. Any other value replaces SelectedPerson with the first person whose
        /// PersonID matches, or with the default value when none does. That includes null, because
        /// a lifted comparison of null with 0 yields not-equal.
        /// </summary>
        private void NavigatePersonsEmergencyViewExecute(int? personID = 0)
        {
            SelectPersonsEmergencyViewExecute();
            SelectPersonsViewExecute(false);
            if (personID != 0)
                PersonsViewModel.SelectedPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == personID);
        }

        /// <summary>
        /// Like every command property here, this expression body builds a new RelayCommand on each
        /// read; the int? command parameter is passed through as the person ID.
        /// </summary>
        public System.Windows.Input.ICommand NavigatePersonsSpiritualView => new MicroMvvm.RelayCommand<int?>(NavigatePersonsSpiritualViewExecute);
        /// <summary>
        /// Same sequence as the emergency handler: sub-view first, then the persons main view, then
        /// the optional person lookup with the same rules for 0 and null.
        /// </summary>
        private void NavigatePersonsSpiritualViewExecute(int? personID = 0)
        {
            SelectPersonsSpiritualViewExecute();
            SelectPersonsViewExecute(false);
            if (personID != 0)
                PersonsViewModel.SelectedPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == personID);
        }

        /// <summary>
        /// Takes no parameter, so the assign sub-view opens with whatever person is already
        /// selected.
        /// </summary>
        public System.Windows.Input.ICommand NavigatePersonAssignView => new MicroMvvm.RelayCommand(NavigatePersonAssignViewExecute);
        private void NavigatePersonAssignViewExecute()
        {
            SelectPersonsAssignViewExecute();
            SelectPersonsViewExecute(false);
        }

        public System.Windows.Input.ICommand NavigatePublisherRecordsView => new MicroMvvm.RelayCommand<NavigatePublisherRecordViewObject>(NavigatePublisherRecordsViewExecute);
        /// <summary>
        /// Opens a person's publisher record at one specific report, located from
        /// ReportMissingPerson and ReportMissingDate. The navigation object's members are read
        /// directly, so it must not be null.
        /// </summary>
        private void NavigatePublisherRecordsViewExecute(NavigatePublisherRecordViewObject navigatePublisherRecordViewObject)
        {
            PersonsViewModel.SelectedPerson = JWSchedulerDataObject.PersonsList.FirstOrDefault(x => x.PersonID == navigatePublisherRecordViewObject.ReportMissingPerson);
            // Service years are labelled by the year they end in, so months 9 to 12 count toward
            // the next label. A report date in month 10 of year Y gives SelectedServiceYear Y + 1,
            // while month 8 of year Y gives Y.
            if (navigatePublisherRecordViewObject.ReportMissingDate.Date.Month >= 9)
            {
                PersonsViewModel.SelectedServiceYear = navigatePublisherRecordViewObject.ReportMissingDate.Date.Year + 1;
            }
            else
            {
                PersonsViewModel.SelectedServiceYear = navigatePublisherRecordViewObject.ReportMissingDate.Date.Year;
            }
            // The year is set before the report is chosen. The match requires the same person and
            // the same calendar date, with the time of day dropped on both sides. When no report
            // exists, SelectedPublisherReport becomes the default value.
            PersonsViewModel.SelectedPublisherReport = JWSchedulerDataObject.PublisherReportsList.FirstOrDefault(x => x.PersonID == navigatePublisherRecordViewObject.ReportMissingPerson 
                                                                                    && x.Date.Date == navigatePublisherRecordViewObject.ReportMissingDate.Date);
            // The view switch comes last, after person, service year and report are already in
            // place.
            SelectPersonsPublisherRecordViewExecute();
            SelectPersonsViewExecute(false);
        }

        #endregion

        #region Schedule view Navigation

        public System.Windows.Input.ICommand NavigateScheduleCLMView =>
            new MicroMvvm.RelayCommand<DateTime?>(NavigateScheduleCLMViewExecute);

        /// <summary>
        /// Opens the CLM schedule view by assigning SelectedViewModel and SelectedMainView directly
        /// rather than through a Select...Execute helper. It then resets the language group to the
        /// first one and reloads the schedules.
        /// </summary>
        private void NavigateScheduleCLMViewExecute(DateTime? date = default)
        {
            SelectedViewModel = CLMViewModel;
            SelectedMainView = MainViews.ScheduleView;
            // When the index is not 0, setting it to 0 moves the selection to the first group.
            // When it is already 0, assigning 0 again changes nothing, so the first entry of
            // LanguageGroupsMidweekMeeting is assigned directly; ElementAtOrDefault yields the
            // default value on an empty list instead of throwing.
            if (CLMViewModel.SelectedLanguageGroupIndex != 0)
                CLMViewModel.SelectedLanguageGroupIndex = 0;
            else
                CLMViewModel.SelectedLanguageGroup = JWSchedulerDataObject.LanguageGroupsMidweekMeeting.ElementAtOrDefault(0);
            // For a DateTime? the default is null, so this is a has-value test. A given date is
            // passed with its time stripped; otherwise the parameterless refresh runs.
            if (date != default)
                CLMViewModel.RefreshCLMSchedulesCollection(date.Value.Date);
            else
                CLMViewModel.RefreshCLMSchedulesCollection();
        }

        public System.Windows.Input.ICommand NavigateScheduleLocalNeedsView =>
           new MicroMvvm.RelayCommand(NavigateScheduleLocalNeedsViewExecute);

        private void NavigateScheduleLocalNeedsViewExecute()
        {
            SelectLocalNeedsViewExecute(false);
        }

        public System.Windows.Input.ICommand NavigateSchedulePublicTalksLocalView =>
           new MicroMvvm.RelayCommand<DateTime?>(NavigateSchedulePublicTalksLocalViewExecute);

        /// <summary>
        /// A supplied date is stored on the incoming public talks view model before the view is
        /// switched, so it is already set when that view is selected. A null date leaves
        /// UpdatedDate as it was.
        /// </summary>
        private void NavigateSchedulePublicTalksLocalViewExecute(DateTime? date = default)
        {
            if (date != default)
                PublicTalksLocalViewModel.UpdatedDate = date;

            SelectPublicTalkIncomingScheduleViewExecute(false);
        }

        public System.Windows.Input.ICommand NavigateSchedulePublicTalksAwayView =>
           new MicroMvvm.RelayCommand(NavigateSchedulePublicTalksAwayViewExecute);

        private void NavigateSchedulePublicTalksAwayViewExecute()
        {
            SelectPublicTalkOutgoingScheduleViewExecute(false);
        }

        public System.Windows.Input.ICommand NavigateScheduleFieldServiceView =>
            new MicroMvvm.RelayCommand<DateTime?>(NavigateScheduleFieldServiceViewExecute);

        /// <summary>
        /// Here the view is switched first and the week selected afterwards. The lookup compares
        /// the week's Date exactly with the midnight date, without taking .Date of the week entry.
        /// A week whose stored Date has a time part therefore never matches, and SelectedWeek
        /// becomes the default value.
        /// </summary>
        private void NavigateScheduleFieldServiceViewExecute(DateTime? date = default)
        {
            SelectFieldServiceScheduleViewExecute(false);
            if (date != default)
                FieldServiceScheduleViewModel.SelectedWeek = FieldServiceScheduleViewModel.WeeksList.FirstOrDefault(x => x.Date == date.Value.Date);
        }

        public System.Windows.Input.ICommand NavigateSchedulePublicWitnessingView =>
           new MicroMvvm.RelayCommand(NavigateSchedulePublicWitnessingViewExecute);

        private void NavigateSchedulePublicWitnessingViewExecute()
        {
            SelectPublicWitnessingViewExecute(false);
        }

        public System.Windows.Input.ICommand NavigateScheduleDutiesView =>
           new MicroMvvm.RelayCommand<DateTime?>(NavigateScheduleDutiesViewExecute);

        /// <summary>
        /// FindIndex runs on a List copy of DutiesSchedule and returns -1 when no entry falls on
        /// the given calendar date, so SelectedDisplayDutiesIndex can be set to -1. A match on the
        /// third entry sets it to 2.
        /// </summary>
        private void NavigateScheduleDutiesViewExecute(DateTime? date = default)
        {
            SelectDutiesScheduleViewExecute(false);
            if (date != default)
                DutiesScheduleViewModel.SelectedDisplayDutiesIndex = DutiesScheduleViewModel.DutiesSchedule.ToList().FindIndex(x => x.Date.Date == date.Value.Date);
        }

        public System.Windows.Input.ICommand NavigateScheduleCleaningView =>
           new MicroMvvm.RelayCommand<DateTime?>(NavigateScheduleCleaningViewExecute);

        /// <summary>
        /// Unlike the duties handler, this selects the entry object itself and compares calendar
        /// dates on both sides; no match yields the default value.
        /// </summary>
        private void NavigateScheduleCleaningViewExecute(DateTime? date = default)
        {
            SelectCleaningScheduleViewExecute(false);
            if (date != default)
                CleaningScheduleViewModel.SelectedDisplayCleaningSchedule = CleaningScheduleViewModel.CleaningSchedule.FirstOrDefault(x => x.Date.Date == date.Value.Date);
        }

        public System.Windows.Input.ICommand NavigateScheduleCOVisitView =>
           new MicroMvvm.RelayCommand(NavigateScheduleCOVisitViewExecute);

        private void NavigateScheduleCOVisitViewExecute()
        {
            SelectCOVisitScheduleViewExecute(false);
        }

        #endregion

        #region Territories view Navigation

        public System.Windows.Input.ICommand NavigateTerritoryInformationView =>
            new MicroMvvm.RelayCommand<int?>(NavigateTerritoryInformationViewExecute);

        /// <summary>
        /// Declared async void so the command handler can pause partway. An exception after the
        /// await is raised on the captured synchronization context rather than returned to a
        /// caller. The sub-view enum is set before the territories list view is selected, so it is
        /// already chosen when that view is shown.
        /// </summary>
        private async void NavigateTerritoryInformationViewExecute(int? territoryID = 0)
        {
            SelectedTerritorySubView = TerritorySubViews.TerritoryInformation;
            SelectTerritoriesListViewExecute();
            // The 500 ms await yields the thread, letting queued UI work from the view switch run
            // before the territory is selected. The continuation resumes on the captured context,
            // so the assignment runs on the same thread. A 0 or null ID selects only a territory
            // whose ID compares equal; otherwise SelectedTerritory becomes the default value.
            await Task.Delay(500);
            TerritoriesViewModel.SelectedTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);
        }

        public System.Windows.Input.ICommand NavigateTerritoryAssignmentsView =>
            new MicroMvvm.RelayCommand<int?>(NavigateTerritoryAssignmentsViewExecute);

        /// <summary>
        /// Same steps and 500 ms pause as the information handler, differing only in the sub-view
        /// chosen before the list is shown.
        /// </summary>
        private async void NavigateTerritoryAssignmentsViewExecute(int? territoryID = 0)
        {
            SelectedTerritorySubView = TerritorySubViews.TerritoryAssignmentRecords;
            SelectTerritoriesListViewExecute();
            await Task.Delay(500);
            TerritoriesViewModel.SelectedTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);
        }

        public System.Windows.Input.ICommand NavigateTerritoryAddressesView =>
            new MicroMvvm.RelayCommand<int?>(NavigateTerritoryAddressesViewExecute);

        /// <summary>
        /// Same pattern again, choosing the addresses sub-view for the given territory.
        /// </summary>
        private async void NavigateTerritoryAddressesViewExecute(int? territoryID = 0)
        {
            SelectedTerritorySubView = TerritorySubViews.TerritoryAddresses;
            SelectTerritoriesListViewExecute();
            await Task.Delay(500);
            TerritoriesViewModel.SelectedTerritory = JWSchedulerDataObject.TerritoriesList.FirstOrDefault(x => x.ID == territoryID);
        }

        public System.Windows.Input.ICommand NavigateTerritorySettingsView =>
           new MicroMvvm.RelayCommand(NavigateTerritorySettingsViewExecute);

        /// <summary>
        /// Takes no territory parameter, so no territory selection is changed here.
        /// </summary>
        private void NavigateTerritorySettingsViewExecute()
        {
            SelectTerritoriesSettingsViewExecute();
        }

        #endregion

        #region Save And Print view Navigation

        public System.Windows.Input.ICommand NavigatePrint =>
            new MicroMvvm.RelayCommand(NavigatePrintExecute);

        /// <summary>
        /// Opens save-and-print and leaves its current category and report type as they were.
        /// </summary>
        private void NavigatePrintExecute()
        {
            SelectSaveAndPrintViewExecute(false);
        }

        public System.Windows.Input.ICommand NavigatePrintFieldServiceGroups =>
           new MicroMvvm.RelayCommand(NavigatePrintFieldServiceGroupsExecute);

        /// <summary>
        /// Each print handler below follows one order: switch to the save-and-print view, set
        /// SelectedReportCategoryIndex, then set SelectedReportType. This one uses the literal
        /// index 0.
        /// </summary>
        private void NavigatePrintFieldServiceGroupsExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 0;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.FieldServiceGroups;
        }

        public System.Windows.Input.ICommand NavigatePrintLocalNeeds =>
         new MicroMvvm.RelayCommand(NavigatePrintLocalNeedsExecute);

        private void NavigatePrintLocalNeedsExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            // The category index comes from casting a ReportCategories member to int, so that
            // enum's numeric values have to match the positions of the categories the index
            // selects.
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.CLM;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.LocalNeeds;
        }

        public System.Windows.Input.ICommand NavigatePrintPublicSpeakers =>
         new MicroMvvm.RelayCommand(NavigatePrintPublicSpeakersExecute);

        private void NavigatePrintPublicSpeakersExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.PublicTalks;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.PublicSpeakersList;
        }

        public System.Windows.Input.ICommand NavigatePrintCongregationResponsibilities =>
         new MicroMvvm.RelayCommand(NavigatePrintCongregationResponsibilitiesExecute);

        private void NavigatePrintCongregationResponsibilitiesExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            // Uses the literal index 0, as the field service groups handler does.
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 0;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.CongregationResponsibilities;
        }

        public System.Windows.Input.ICommand NavigatePrintTerritoryAssignmentRecords =>
         new MicroMvvm.RelayCommand(NavigatePrintTerritoryAssignmentRecordsExecute);

        private void NavigatePrintTerritoryAssignmentRecordsExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            // Pairs the Territory category with the assignment records report; a handler below
            // pairs the same report type with a different category.
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.Territory;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.TerritoryAssignmentRecords;
        }

        public System.Windows.Input.ICommand NavigatePrintTerritoryCard =>
         new MicroMvvm.RelayCommand(NavigatePrintTerritoryCardExecute);

        private void NavigatePrintTerritoryCardExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.Territory;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.TerritoryCards;
        }

        public System.Windows.Input.ICommand NavigatePrintTerritoryAssignmentRecordsCO =>
        new MicroMvvm.RelayCommand(NavigatePrintTerritoryAssignmentRecordsCOExecute);

        private void NavigatePrintTerritoryAssignmentRecordsCOExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            // Same ReportTypes.TerritoryAssignmentRecords as the territory handler, but under the
            // ReportCategories.CO index, so the report type alone does not determine the category.
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.CO;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.TerritoryAssignmentRecords;
        }

        public System.Windows.Input.ICommand NavigatePrintLiteratureRequests =>
         new MicroMvvm.RelayCommand(NavigatePrintLiteratureRequestsExecute);

        private void NavigatePrintLiteratureRequestsExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 0;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.LiteratureRequests;
        }

        public System.Windows.Input.ICommand NavigatePrintFieldServiceSummary =>
        new MicroMvvm.RelayCommand(NavigatePrintFieldServiceSummaryExecute);

        private void NavigatePrintFieldServiceSummaryExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            // Literal index 1, which the missing reports, JWOrgSummary and S21PublisherCards
            // handlers below also use.
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 1;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.PublishersFieldServiceSummary;
        }

        public System.Windows.Input.ICommand NavigatePrintMissingReports =>
        new MicroMvvm.RelayCommand(NavigatePrintMissingReportsExecute);

        private void NavigatePrintMissingReportsExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 1;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.MissingReports;
        }

        public System.Windows.Input.ICommand NavigatePrintJWorgSummary =>
        new MicroMvvm.RelayCommand(NavigatePrintJWorgSummaryExecute);

        private void NavigatePrintJWorgSummaryExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 1;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.JWOrgSummary;
        }

        public System.Windows.Input.ICommand NavigatePrintPersonInformation =>
        new MicroMvvm.RelayCommand(NavigatePrintPersonInformationExecute);

        private void NavigatePrintPersonInformationExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.Persons;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.PersonDetailedInformation;
        }

        public System.Windows.Input.ICommand NavigatePrintPersonSpiritual =>
        new MicroMvvm.RelayCommand(NavigatePrintPersonSpiritualExecute);

        private void NavigatePrintPersonSpiritualExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.Persons;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.PersonsSpiritualSummary;
        }

        public System.Windows.Input.ICommand NavigatePrintPersonAssign =>
        new MicroMvvm.RelayCommand(NavigatePrintPersonAssignExecute);

        private void NavigatePrintPersonAssignExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.Persons;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.ApprovedAssignmentsAndDutiesByPerson;
        }

        public System.Windows.Input.ICommand NavigatePrintPersonPublisherRecords =>
        new MicroMvvm.RelayCommand(NavigatePrintPersonPublisherRecordsExecute);

        private void NavigatePrintPersonPublisherRecordsExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 1;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.S21PublisherCards;
        }

        public System.Windows.Input.ICommand NavigatePrintPersonContactInformation =>
        new MicroMvvm.RelayCommand(NavigatePrintPersonContactInformationExecute);

        private void NavigatePrintPersonContactInformationExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            // Contact information is placed under the ReportCategories.CO index rather than
            // Persons.
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.CO;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.PersonContactInformation;
        }

        public System.Windows.Input.ICommand NavigatePrintAppPersons =>
        new MicroMvvm.RelayCommand(NavigatePrintAppPersonsExecute);

        private void NavigatePrintAppPersonsExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.Persons;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.AppPersons;
        }

        public System.Windows.Input.ICommand NavigatePrintMeetingAttendanceRecords =>
         new MicroMvvm.RelayCommand(NavigatePrintMeetingAttendanceRecordsExecute);

        private void NavigatePrintMeetingAttendanceRecordsExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 0;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.S88MeetingAttendanceRecord;
        }

        public System.Windows.Input.ICommand NavigatePrintWeeklyOverview =>
         new MicroMvvm.RelayCommand(NavigatePrintWeeklyOverviewExecute);

        private void NavigatePrintWeeklyOverviewExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 0;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.WeeklyOverview;
            // Besides category and type, this also preselects the first MonthsList entry whose
            // month number equals the current month. Only the month is compared, so if the list
            // holds month 5 of two different years, the earlier-listed one wins. With no match,
            // SelectedMonth becomes the default value.
            SaveAndPrintViewModel.SelectedMonth = SaveAndPrintViewModel.MonthsList.FirstOrDefault(x => x.Date.Month == DateTime.Now.Month);
        }

        public System.Windows.Input.ICommand NavigatePrintCLMSchedule =>
           new MicroMvvm.RelayCommand(NavigatePrintCLMScheduleExecute);

        private void NavigatePrintCLMScheduleExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.CLM;
            // Shares the ReportCategories.CLM index with the local needs report above.
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.LifeAndMinistrySchedule;
        }

        public System.Windows.Input.ICommand NavigatePrintPublicTalkLocalSchedule =>
            new MicroMvvm.RelayCommand(NavigatePrintPublicTalkLocalScheduleExecute);

        private void NavigatePrintPublicTalkLocalScheduleExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.PublicTalks;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.PublicTalkSchedule;
        }

        public System.Windows.Input.ICommand NavigatePrintPublicTalkOutgoingSchedule =>
            new MicroMvvm.RelayCommand(NavigatePrintPublicTalkOutgoingScheduleExecute);

        private void NavigatePrintPublicTalkOutgoingScheduleExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.PublicTalks;
            // Outgoing talks map to the PublicTalkAssignments report, while the local schedule
            // handler above maps to PublicTalkSchedule; both use the PublicTalks category.
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.PublicTalkAssignments;
        }

        public System.Windows.Input.ICommand NavigatePrintDutiesSchedule =>
           new MicroMvvm.RelayCommand(NavigatePrintDutiesScheduleExecute);

        private void NavigatePrintDutiesScheduleExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.Duties;
            // The duties, cleaning and garden care schedules all share the ReportCategories.Duties
            // index.
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.DutiesSchedule;
        }

        public System.Windows.Input.ICommand NavigatePrintCleaningSchedule =>
           new MicroMvvm.RelayCommand(NavigatePrintCleaningScheduleExecute);

        private void NavigatePrintCleaningScheduleExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.Duties;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.CleaningSchedule;
        }

        public System.Windows.Input.ICommand NavigatePrintMaintenanceSchedule =>
          new MicroMvvm.RelayCommand(NavigatePrintMaintenanceScheduleExecute);

        private void NavigatePrintMaintenanceScheduleExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            // Uses the literal index 8 rather than a ReportCategories member.
            SaveAndPrintViewModel.SelectedReportCategoryIndex = 8;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.MaintenanceCalendar;
        }

        public System.Windows.Input.ICommand NavigatePrintGardenSchedule =>
            new MicroMvvm.RelayCommand(NavigatePrintGardenScheduleExecute);

        private void NavigatePrintGardenScheduleExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.Duties;
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.GardenCareSchedule;
        }

        public System.Windows.Input.ICommand NavigatePrintFieldServiceSchedule =>
            new MicroMvvm.RelayCommand(NavigatePrintFieldServiceScheduleExecute);

        private void NavigatePrintFieldServiceScheduleExecute()
        {
            SelectSaveAndPrintViewExecute(false);
            SaveAndPrintViewModel.SelectedReportCategoryIndex = (int)ReportCategories.FieldService;
            // The field service schedule uses the ReportCategories.FieldService index.
            SaveAndPrintViewModel.SelectedReportType = ReportTypes.FieldServiceSchedule;
        }

        public System.Windows.Input.ICommand NavigatePrintPublicWitnessingSchedule =>
            new MicroMvvm.RelayCommand(NavigatePrintPublicWitnessingScheduleExecute);

        #endregion
    }
}
