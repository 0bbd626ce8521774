/*
 * Holds the state of a report save-and-print screen: which report category and report type are
 * chosen, the period, group, person, territory and congregation selections, and many option flags.
 * Most getters are computed from SelectedReportType, SelectedReportCategory and the user's access
 * levels, so the UI can show or enable controls for the chosen report. Changing the category index
 * saves it to the settings and resets the report type to NotSelected. That reset runs through the
 * SelectedReportType setter, which refreshes years, months, the filtered territory list and the
 * default template. The constructor must assign JWSchedulerDataObject first, because the category
 * setter writes into its Settings.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    internal partial class SaveAndPrintViewModel : ObservableObject
    {
        #region Vars

        /// <summary>
        /// Created in the constructor after the category index is restored, so it is still null
        /// while that setter runs.
        /// </summary>
        readonly FileWriter FileWriter;
        readonly ChartGenerator _chartGenerator;
        /// <summary>
        /// Backs IsProcessing; the setter raises a change notification only when the value actually
        /// changes.
        /// </summary>
        private bool _isProcessing = false;
        private int _selectedLanguageGroupIndex = 0;
        private int _selectedReportCategoryIndex = 0;
        /// <summary>
        /// Starts at NotSelected, so IsReportSelected is false until the user picks a report.
        /// </summary>
        private ReportTypes _selectedReportType = ReportTypes.NotSelected;
        private bool _includeGraphs = false;
        private bool _includeAddresses = false;
        /// <summary>
        /// Defaults to true. CanSendIndividually reads OnePagePerGroup for the MissingReports
        /// report.
        /// </summary>
        private bool _onePagePerGroup = true;
        private bool _separateByGroup = false;
        private int _selectedMeetingAttendanceTypeIndex = 0;
        private bool _sendIndividually;
        private Template _selectedTemplate;
        private int _selectedFieldServiceGroupIndex = 0;
        private Year _selectedYear;
        private Month _selectedMonth;
        private Month _selectedStartMonth;
        private Month _selectedEndMonth;
        private int _selectedTerritoryCategoryIndex = 0;
        private int _selectedTerritoryFilterIndex = 0;
        private int _selectedTerritoryDataID = 0;
        /// <summary>
        /// Starts at "ALL". Choosing the PublicSpeakersList report replaces it with the
        /// congregation's own ID.
        /// </summary>
        private string _selectedPublicSpeakerCongregationID = "ALL";
        private EmailAttachment _attachment;
        private bool _createNewEmail;
        private int _selectedSlipOption = 0;
        private CongregationEvent _nextCOVisit;
        #endregion

        /// <summary>
        /// Observable collections and lists are created at construction, so bindings always start
        /// from an empty collection rather than null.
        /// </summary>
        private ObservableCollection<Year> _yearsList = new ObservableCollection<Year>();
        private ObservableCollection<Month> _monthsList = new ObservableCollection<Month>();
        private ObservableCollection<Week> _weeks = new ObservableCollection<Week>();
        private ObservableCollection<object> _selectedPersonObjects = new ObservableCollection<object>();
        /// <summary>
        /// Public settable list, separate from the observable _selectedPersonObjects collection
        /// above.
        /// </summary>
        public List<Person> SelectedPersonsToPrint { get; set; } = new List<Person>();
        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        private string _processingName = "";
        private List<PublicSpeakerCongregation> _selectedPublicSpeakerCongregations = new List<PublicSpeakerCongregation>();
        private List<Territory> _territoriesList = new List<Territory>();
        private ObservableCollection<object> _selectedTerritoryObjects = new ObservableCollection<object>();
        /// <summary>
        /// Public settable list, separate from _selectedTerritoryObjects.
        /// </summary>
        public List<Territory> SelectedTerritorysToPrint { get; set; } = new List<Territory>();

        private bool _includeFieldService = true;
        private bool _includeFieldServiceMeetings = true;
        private bool _groupByFamily = true;
        private int _selectedPublishersFieldServiceDetailedType = 2;

        #region Report Options
        /// <summary>
        /// The report option flags are plain auto-properties. Setting them from code raises no
        /// PropertyChanged, so bound controls will not refresh on their own.
        /// </summary>
        public bool UseShortDateFormat { get; set; } = true;
        public bool IncludeTotals { get; set; } = true;
        public bool IncludeTerritories { get; set; } = true;
        public bool IncludeHospitality { get; set; } = true;
        public bool IncludeAwaySpeakers { get; set; } = true;
        public bool IncludeOnlineMeetingDetails { get; set; } = true;
        public bool IncludePrivilegeTags { get; set; } = true;
        public bool IncludeSpiritual { get; set; } = true;
        public bool IncludeAssign { get; set; } = true;
        public bool ShowAwayPeriodConflicts { get; set; } = true;
        public bool ShowOutlineNumbers { get; set; } = true;
        public bool IncludeGroupResponsibilities { get; set; } = true;
        public bool IncludeOtherSpeakers { get; set; } = true;
        public bool ShowAddressStatus { get; set; } = true;
        public bool ShowAddressNotes { get; set; } = true;
        public bool UseActualLastCompletedDate { get; set; } = true;
        public bool IncludeTerritoryCardsQRCode { get; set; } = true;
        public bool IncludeTerritoryCardsNotes1 { get; set; } = true;
        public bool IncludeTerritoryCardsNotes2 { get; set; } = true;
        #endregion

        #region Constructor
        /// <summary>
        /// The order of steps matters. The data object is stored first, then the saved category is
        /// restored, then the writer and chart generator are created. When the saved
        /// LastReportCategory is 0, it equals the field's initial value, so the setter body is
        /// skipped: no reset, no notifications and no UpdateView call at construction.
        /// </summary>
        public SaveAndPrintViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
            SelectedReportCategoryIndex = JWSchedulerDataObject.Settings.LastReportCategory;
            FileWriter = new FileWriter(JWSchedulerDataObject);
            _chartGenerator = new ChartGenerator(JWSchedulerDataObject);
        }
        #endregion

        #region Properties

        #region General Properties

        /// <summary>
        /// Raises PropertyChanged only on a real change, which avoids redundant UI refreshes.
        /// </summary>
        public bool IsProcessing
        {
            get => _isProcessing;
            set
            {
                if(_isProcessing != value)
                {
                    _isProcessing = value;
                    RaisePropertyChanged(nameof(IsProcessing));
                }
            }
        }

        /// <summary>
        /// On a change it also raises IsProcessingName, so bindings to that property re-read it
        /// whenever the name changes.
        /// </summary>
        public string ProcessingName
        {
            get => _processingName;
            set
            {
                if(_processingName != value)
                {
                    _processingName = value;
                    RaisePropertyChanged(nameof(ProcessingName));
                    RaisePropertyChanged(nameof(IsProcessingName));
                }
            }
        }

        /// <summary>
        /// Four independent cases enable the language group picker. S88MeetingAttendanceRecord
        /// needs any language groups. WeeklyOverview needs midweek or weekend language groups. The
        /// midweek reports (LifeAndMinistrySchedule, ChairmanOutline, AssignmentSlips,
        /// SchoolWorksheets) need midweek groups, and PublicTalkSchedule or PublicTalkHistory need
        /// weekend groups. For example, PublicTalkSchedule with only midweek language groups
        /// returns false.
        /// </summary>
        public bool CanSelectLanguageGroup
        {
            get
            {
                return ((JWSchedulerDataObject.HasLanguageGroups && SelectedReportType == ReportTypes.S88MeetingAttendanceRecord) 
                || ((JWSchedulerDataObject.HasLanguageGroupsMidweekMeeting || JWSchedulerDataObject.HasLanguageGroupsWeekendMeeting) && SelectedReportType == ReportTypes.WeeklyOverview) ||
                ((JWSchedulerDataObject.HasLanguageGroupsMidweekMeeting) && (SelectedReportType == ReportTypes.LifeAndMinistrySchedule || SelectedReportType == ReportTypes.ChairmanOutline || SelectedReportType == ReportTypes.AssignmentSlips || SelectedReportType == ReportTypes.SchoolWorksheets)) ||
                ((JWSchedulerDataObject.HasLanguageGroupsWeekendMeeting) && (SelectedReportType == ReportTypes.PublicTalkSchedule || SelectedReportType == ReportTypes.PublicTalkHistory)));
            }
        }

        public bool CanSelectFieldServiceGroup
        {
            get
            {
                return SelectedReportType == ReportTypes.GroupFieldServiceSummary;
            }
        }

        /// <summary>
        /// AllAssignmentsAndDutiesByPerson qualifies in any category. Every report in the Persons
        /// category qualifies except the four listed exclusions. A fixed set of report types from
        /// other categories (S21 cards, field service summary, emergency contacts, and others) also
        /// enables the person selection.
        /// </summary>
        public bool CanSelectPersons
        {
            get
            {
                return (SelectedReportType == ReportTypes.AllAssignmentsAndDutiesByPerson) ||
                        (SelectedReportCategory == ReportCategories.Persons && 
                        SelectedReportType != ReportTypes.WeekendAssignmentsPersonList &&
                        SelectedReportType != ReportTypes.PersonsWithKingdomHallKey &&
                        SelectedReportType != ReportTypes.PersonsWithPrintedPublications &&
                        SelectedReportType != ReportTypes.PersonsMissingInformation) ||
                        SelectedReportType == ReportTypes.S21PublisherCards || 
                        SelectedReportType == ReportTypes.PublishersFieldServiceSummary || 
                        SelectedReportType == ReportTypes.PersonContactInformation || 
                        SelectedReportType == ReportTypes.CongregationResponsibilitiesByPerson || 
                        SelectedReportType == ReportTypes.ApprovedCLMAssignmentsByPerson ||
                        SelectedReportType == ReportTypes.EmergencyContactList || 
                        SelectedReportType == ReportTypes.PublicTalkHistoryByPerson ||
                        SelectedReportType == ReportTypes.PublicWitnessingPublishersReservations;
            }
        }

        /// <summary>
        /// True for whole categories (Persons, CLM, PublicTalks, FieldService, Duties) as well as
        /// for the individually listed report types. Any report type in those categories shows the
        /// name format option without being named here.
        /// </summary>
        public bool ShowNameFormat
        {
            get
            {
                return (SelectedReportType == ReportTypes.WeeklyOverview || SelectedReportType == ReportTypes.FieldServiceGroups 
                    || SelectedReportType == ReportTypes.OtherGroups || SelectedReportType == ReportTypes.CongregationResponsibilities
                    || SelectedReportType == ReportTypes.UserAccess || SelectedReportType == ReportTypes.LiteratureRequests
                    || SelectedReportType == ReportTypes.LiteratureRequestsRecurring || SelectedReportType == ReportTypes.AllAssignmentsAndDutiesByPerson || SelectedReportCategory == ReportCategories.Persons 
                    || SelectedReportType == ReportTypes.S21PublisherCards || SelectedReportType == ReportTypes.GroupFieldServiceReportsCollection
                    || SelectedReportType == ReportTypes.PublishersFieldServiceSummary || SelectedReportType == ReportTypes.S21PublisherCardsForCO
                    || SelectedReportType == ReportTypes.CircuitOverseerReport || SelectedReportType == ReportTypes.MissingReports || SelectedReportType == ReportTypes.Pioneers
                    || SelectedReportType == ReportTypes.RegularPioneerHours || SelectedReportType == ReportTypes.Baptised1Year || SelectedReportCategory == ReportCategories.CLM 
                    || SelectedReportCategory == ReportCategories.PublicTalks || SelectedReportCategory == ReportCategories.FieldService
                    || SelectedReportCategory == ReportCategories.Duties || SelectedReportType == ReportTypes.TerritoryAssignmentRecords ||
                    SelectedReportType == ReportTypes.TerritoriesAssigned || SelectedReportType == ReportTypes.MaintenanceScheduleMonthly ||
                    SelectedReportType == ReportTypes.MaintenanceScheduleYearly || SelectedReportType == ReportTypes.MaintenanceDutiesByPerson ||
                    SelectedReportType == ReportTypes.CODetailsHostShepherdingMeals || SelectedReportType == ReportTypes.COListScheduledFieldMinistry);
            }
        }

        /// <summary>
        /// Also raises SelectedLanguageGroup, because that property is looked up from this index.
        /// </summary>
        public int SelectedLanguageGroupIndex
        {
            get => _selectedLanguageGroupIndex;
            set
            {
                if(_selectedLanguageGroupIndex != value)
                {
                    _selectedLanguageGroupIndex = value;
                    RaisePropertyChanged(nameof(SelectedLanguageGroupIndex));
                    RaisePropertyChanged(nameof(SelectedLanguageGroup));
                }
            }
        }

        /// <summary>
        /// ElementAtOrDefault returns the default value instead of throwing when the index is out
        /// of range. With 3 language groups, index 5 yields null/default rather than an exception.
        /// </summary>
        public OtherGroup SelectedLanguageGroup
        {
            get => JWSchedulerDataObject.LanguageGroupsAll.ElementAtOrDefault(SelectedLanguageGroupIndex);
        }

        public bool IsReportSelected
        {
            get
            {
                return SelectedReportType != ReportTypes.NotSelected;
            }
        }

        /// <summary>
        /// Returns Multiple for S21PublisherCards when graphs are off, and for
        /// TerritoryAssignmentRecords. S21PublisherCards with IncludeGraphs true falls back to
        /// Single. IncludeGraphs and SelectedReportType both raise this property so the list
        /// control picks up the new mode.
        /// </summary>
        public SelectionMode SelectedServiceYearsSelectionMode
        {
            get
            {
                return ((!IncludeGraphs && SelectedReportType == ReportTypes.S21PublisherCards) || SelectedReportType == ReportTypes.TerritoryAssignmentRecords) ? SelectionMode.Multiple : SelectionMode.Single;
            }
        }

        /// <summary>
        /// The Is...Selected getters below are single equality tests against SelectedReportType,
        /// used to show controls for one report.
        /// </summary>
        public bool IsWeeklyOverviewSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.WeeklyOverview;
            }
        }

        /// <summary>
        /// Combines the report type with the IncludeFieldService flag. The IncludeFieldService
        /// setter raises this property so it refreshes when the flag toggles.
        /// </summary>
        public bool IsWeeklyOverviewSelectedAndIncludeFSGroups
        {
            get
            {
                return SelectedReportType == ReportTypes.WeeklyOverview && IncludeFieldService;
            }
        }

        public bool IsFieldServiceGroupsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.FieldServiceGroups;
            }
        }

        public bool IsOtherGroupsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.OtherGroups;
            }
        }

        /// <summary>
        /// Recomputed on IncludeFieldServiceMeetings changes, because that setter raises this
        /// property.
        /// </summary>
        public bool IsFSGroupsSelectedAndIncludeFSMeetings
        {
            get
            {
                return SelectedReportType == ReportTypes.FieldServiceGroups && IncludeFieldServiceMeetings;
            }
        }

        public bool IsS88MeetingAttendanceRecordSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.S88MeetingAttendanceRecord;
            }
        }

        public bool IsTerritoryAssignmentRecordsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.TerritoryAssignmentRecords;
            }
        }

        public bool IsTerritoryCoverageSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.TerritoryCoverage;
            }
        }

        public bool IsTerritoryCardsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.TerritoryCards;
            }
        }

        public bool IsTerritoryAddressesSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.TerritoryAddresses;
            }
        }

        public bool IsLetterWritingMapsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.LetterWritingMaps;
            }
        }

        public bool IsPhoneWitnessingMapsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PhoneWitnessingMaps;
            }
        }

        public bool IsTerritoryNotesSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.TerritoryNotes;
            }
        }

        public bool IsS21PublisherCardsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.S21PublisherCards;
            }
        }

        public bool IsCOPublisherCardsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.S21PublisherCardsForCO;
            }
        }

        public bool IsCongregationFieldServiceSummarySelected
        {
            get
            {
                return SelectedReportType == ReportTypes.CongregationFieldServiceSummary;
            }
        }

        public bool IsMissingReportsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.MissingReports;
            }
        }

        public bool IsPioneersSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.Pioneers;
            }
        }

        /// <summary>
        /// Lists the report types that offer the separate-by-group option. CanSendIndividually also
        /// depends on SeparateByGroup for some of these types.
        /// </summary>
        public bool CanSeparateByGroup
        {
            get
            {
                return (SelectedReportType == ReportTypes.PublishersFieldServiceSummary
                || SelectedReportType == ReportTypes.PersonContactInformation
                || SelectedReportType == ReportTypes.EmergencyContactList
                || SelectedReportType == ReportTypes.EmergencyContactListCondensed
                || SelectedReportType == ReportTypes.PersonsSpiritualSummary
                || SelectedReportType == ReportTypes.LastVisited
                || SelectedReportType == ReportTypes.ApprovedAssignmentsAndDutiesByPerson
                || SelectedReportType == ReportTypes.PersonAwayPeriods
                || SelectedReportType == ReportTypes.AppPersons
                || SelectedReportType == ReportTypes.ApprovedCLMAssignmentsByPerson);
            }
        }

        public bool IsPersonContactInformation
        {
            get
            {
                return SelectedReportType == ReportTypes.PersonContactInformation;
            }
        }

        public bool IsPersonDetailedInformationSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PersonDetailedInformation;
            }
        }

        public bool IsPersonsSpiritualSummary
        {
            get
            {
                return SelectedReportType == ReportTypes.PersonsSpiritualSummary;
            }
        }

        public bool IsEmergencyContactListCondensedSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.EmergencyContactListCondensed;
            }
        }

        public bool IsPersonAwayPeriods
        {
            get
            {
                return SelectedReportType == ReportTypes.PersonAwayPeriods;
            }
        }

        public bool IsCongregationResponsibilitiesByPersonSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.CongregationResponsibilitiesByPerson;
            }
        }

        public bool IsPersonsWithPrintedPublicationsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PersonsWithPrintedPublications;
            }
        }

        public bool IsAssignmentSlipsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.AssignmentSlips;
            }
        }

        public bool IsPublicTalkScheduleSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PublicTalkSchedule;
            }
        }

        public bool IsPublicSpeakersListSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PublicSpeakersList;
            }
        }

        public bool IsPublicSpeakersAvailabilitySelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PublicSpeakersAvailability;
            }
        }

        public bool IsAwayPublicTalksListSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.AwayPublicTalksList;
            }
        }

        public bool IsUpcomingPublicSpeakersSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.UpcomingPublicSpeakers;
            }
        }

        public bool IsVisitingSpeakerInvitationsSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.VisitingSpeakerInvitations;
            }
        }

        public bool IsPublicSpeakersExchangeSummarySelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PublicSpeakersExchangeSummary;
            }
        }

        public bool IsPublicSpeakersExchangeHistorySelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PublicSpeakersExchangeHistory;
            }
        }

        /// <summary>
        /// Each of the three congregation filter variants is tied to exactly one public speaker
        /// report type.
        /// </summary>
        public bool ShowCongregationsFilter
        {
            get
            {
                return SelectedReportType == ReportTypes.PublicSpeakersList;
            }
        }

        public bool ShowCongregationsNoSelfFilter
        {
            get
            {
                return SelectedReportType == ReportTypes.PublicSpeakersExchangeHistory;
            }
        }

        public bool ShowCongregationsNoAllNoSelfFilter
        {
            get
            {
                return SelectedReportType == ReportTypes.PublicSpeakersExchangeSummary;
            }
        }

        public bool IsFieldServiceScheduleSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.FieldServiceSchedule;
            }
        }

        public bool IsPublicWitnessingScheduleSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PublicWitnessingSchedule;
            }
        }

        public bool IsDutiesScheduleSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.DutiesSchedule;
            }
        }

        public bool IsCleaningScheduleSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.CleaningSchedule;
            }
        }

        public bool IsCircuitOverseerVisitScheduleSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.CircuitOverseerVisitSchedule;
            }
        }

        public bool IsEmergencyContactListSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.EmergencyContactList;
            }
        }

        public bool IsPersonListSelected
        {
            get
            {
                return SelectedReportType == ReportTypes.PersonList;
            }
        }

        /// <summary>
        /// True only in the CO category when NextCOVisit is null. Picking category index 9 calls
        /// SetNextCOVisit in the category setter.
        /// </summary>
        public bool ShowNoNextCOVisit
        {
            get
            {
                return SelectedReportCategory == ReportCategories.CO && NextCOVisit == null;
            }
        }

        /// <summary>
        /// Some report types qualify on their own. EmergencyContactList, PersonsSpiritualSummary
        /// and AppPersons also need SeparateByGroup, and MissingReports needs OnePagePerGroup.
        /// AssignmentSlips needs a template whose FilePath does not contain "_4". The null check
        /// comes first, so a missing template returns false for that case instead of throwing.
        /// </summary>
        public bool CanSendIndividually
        {
            get
            {
                return (SelectedReportType == ReportTypes.AllAssignmentsAndDutiesByPerson
                    || SelectedReportType == ReportTypes.TerritoriesAssigned
                    || SelectedReportType == ReportTypes.MaintenanceDutiesByPerson
                    || SelectedReportType == ReportTypes.PublishersFieldServiceSummary
                    || SelectedReportType == ReportTypes.GroupFieldServiceReportsCollection
                    || SelectedReportType == ReportTypes.PersonInformationCheck
                    || SelectedReportType == ReportTypes.PersonContactInformation
                    || SelectedReportType == ReportTypes.PersonAwayPeriods
                    || SelectedReportType == ReportTypes.LastVisited
                    || SelectedReportType == ReportTypes.ChairmanOutline
                    || SelectedReportType == ReportTypes.SchoolWorksheets
                    || SelectedReportType == ReportTypes.PublicTalkAssignments
                    || SelectedReportType == ReportTypes.VisitingSpeakerInvitations) ||
                    ((SelectedReportType == ReportTypes.EmergencyContactList ||
                    SelectedReportType == ReportTypes.PersonsSpiritualSummary ||
                    SelectedReportType == ReportTypes.AppPersons) && SeparateByGroup)
                    || (SelectedReportType == ReportTypes.MissingReports && OnePagePerGroup) ||
                    (SelectedReportType == ReportTypes.AssignmentSlips && SelectedTemplate != null &&
                    !SelectedTemplate.FilePath.Contains("_4")) ||
                    SelectedReportType == ReportTypes.TerritoryCards ||
                    SelectedReportType == ReportTypes.TerritoryAddresses ||
                    SelectedReportType == ReportTypes.PhoneWitnessingMaps ||
                    SelectedReportType == ReportTypes.LetterWritingMaps;
            }
        }

        /// <summary>
        /// True only for S21PublisherCards when the user has View-level publisher records access
        /// and PublisherRecordsGroupID is above -1. A group ID of -1 or lower leaves the group
        /// selectable.
        /// </summary>
        public bool PreventChangeFieldServiceGroup
        {
            get
            {
                return IsS21PublisherCardsSelected &&
                    JWSchedulerDataObject.UserAccess.PersonPublisherRecordsAccess == ViewAccessTypes.View && JWSchedulerDataObject.UserAccess.PublisherRecordsGroupID > -1;
            }
        }

        /// <summary>
        /// Both conditions are needed: spiritual access must not be Hidden, and
        /// PersonDetailedInformation must be the selected report.
        /// </summary>
        public bool CanIncludeSpiritual
        {
            get
            {
                return JWSchedulerDataObject.UserAccess.PersonSpiritualAccess != ViewAccessTypes.Hidden && IsPersonDetailedInformationSelected;
            }
        }

        /// <summary>
        /// Same pattern as CanIncludeSpiritual, but checks the assignment access level.
        /// </summary>
        public bool CanIncludeAssign
        {
            get
            {
                return JWSchedulerDataObject.UserAccess.PersonAssignAccess != ViewAccessTypes.Hidden && IsPersonDetailedInformationSelected;
            }
        }

        #endregion

        #region Download Options

        /// <summary>
        /// The order of steps matters. The new index is written to Settings.LastReportCategory so
        /// it can be restored next time, and the report type is reset before notifications are
        /// raised. ReportTypesAvailable is raised so the type list is rebuilt for the new category.
        /// SetNextCOVisit runs only after UpdateView, and only for index 9.
        /// </summary>
        public int SelectedReportCategoryIndex
        {
            get => _selectedReportCategoryIndex;
            set
            {
                if(_selectedReportCategoryIndex != value)
                {
                    _selectedReportCategoryIndex = value;
                    JWSchedulerDataObject.Settings.LastReportCategory = value;
                    SelectedReportType = ReportTypes.NotSelected;
                    RaisePropertyChanged(nameof(SelectedReportCategoryIndex));
                    RaisePropertyChanged(nameof(SelectedReportCategory));
                    RaisePropertyChanged(nameof(ReportTypesAvailable));
                    UpdateView();
                    if(value == 9)
                    {
                        SetNextCOVisit();
                    }
                }
            }
        }

        /// <summary>
        /// A direct cast of the index, so the category list order must match the ReportCategories
        /// enum values.
        /// </summary>
        public ReportCategories SelectedReportCategory
        {
            get => (ReportCategories)SelectedReportCategoryIndex;
        }

        /// <summary>
        /// The field is assigned before anything else runs, so the ReportNeedsYears and
        /// ReportNeedsMonth checks and the later calls see the new type. Years and months are
        /// reloaded only when the report needs them. The template is replaced with
        /// GetDefaultTemplate on every type change, which discards any template chosen for the
        /// previous report.
        /// </summary>
        public ReportTypes SelectedReportType
        {
            get => _selectedReportType;
            set
            {
                if(_selectedReportType != value)
                {
                    _selectedReportType = value;
                    if (ReportNeedsYears)
                    {
                        SetYears();
                    }
                    if(ReportNeedsMonth || ReportNeedsMultipleMonths)
                    {
                        SetMonths();
                    }
                    // Choosing the public speakers list resets the congregation filter from its
                    // "ALL" default to the congregation's own ID.
                    if (value == ReportTypes.PublicSpeakersList)
                    {
                        SelectedPublicSpeakerCongregationID = JWSchedulerDataObject.Congregation.ID;
                    }
                    UpdateView();
                    SetTerritoriesListFiltered();
                    SelectedTemplate = GetDefaultTemplate();
                    RaisePropertyChanged(nameof(ReportViewAccess));
                    RaisePropertyChanged(nameof(SelectedServiceYearsSelectionMode));
                }
            }
        }

        /// <summary>
        /// Raises SelectedServiceYearsSelectionMode too, since for S21PublisherCards this flag
        /// switches the years list between multiple and single selection.
        /// </summary>
        public bool IncludeGraphs
        {
            get => _includeGraphs;
            set
            {
                if (_includeGraphs != value)
                {
                    _includeGraphs = value;
                    RaisePropertyChanged(nameof(IncludeGraphs));
                    RaisePropertyChanged(nameof(SelectedServiceYearsSelectionMode));
                }
            }
        }

        /// <summary>
        /// Also notifies IsWeeklyOverviewSelectedAndIncludeFSGroups, which combines this flag with
        /// the report type.
        /// </summary>
        public bool IncludeFieldService
        {
            get => _includeFieldService;
            set
            {
                if(_includeFieldService != value)
                {
                    _includeFieldService = value;
                    RaisePropertyChanged(nameof(IncludeFieldService));
                    RaisePropertyChanged(nameof(IsWeeklyOverviewSelectedAndIncludeFSGroups));
                }
            }
        }

        /// <summary>
        /// Also notifies IsFSGroupsSelectedAndIncludeFSMeetings, which combines this flag with the
        /// report type.
        /// </summary>
        public bool IncludeFieldServiceMeetings
        {
            get => _includeFieldServiceMeetings;
            set
            {
                if (_includeFieldServiceMeetings != value)
                {
                    _includeFieldServiceMeetings = value;
                    RaisePropertyChanged(nameof(IncludeFieldServiceMeetings));
                    RaisePropertyChanged(nameof(IsFSGroupsSelectedAndIncludeFSMeetings));
                }
            }
        }

        public bool GroupByFamily
        {
            get => _groupByFamily;
            set
            {
                if(_groupByFamily != value)
                {
                    _groupByFamily = value;
                    RaisePropertyChanged(nameof(GroupByFamily));
                }
            }
        }

        /// <summary>
        /// Plain auto-properties with no change notification. Changing them from code will not
        /// update bound controls.
        /// </summary>
        public bool GroupByFieldServiceGroup { get; set; }
        public bool IncludeInactive { get; set; }
        public bool ShowUnassigned { get; set; }
        public bool ShowFamilyHeadsOnly { get; set; }
        public bool IncludeChildren { get; set; }
        public bool IncludeCLMStudents { get; set; }
        public bool IncludeCleaningDescription { get; set; }
        public bool IncludeCoordinates { get; set; }
        public bool SimplifyGroupArrangements { get; set; }
        public bool HideGroupArrangements { get; set; }
        public bool FutureDatesOnly { get; set; }
        public bool ShowEmergencyNotes { get; set; }
        public bool ShowFirstEmergencyContactOnly { get; set; }
        public bool CombineInto1File { get; set; }
        public bool ShowDetails { get; set; }
        public bool ShowReservedShiftsOnly { get; set; }
        public bool ShowContactDetails { get; set; }
        public bool IncludeLocalSpeakers { get; set; }
        public bool VisitingSpeakersOnly { get; set; }
        public bool ShowDayNames { get; set; }
        public bool ShowCitySuburb { get; set; }
        public bool ShowPostalCode { get; set; }

        #endregion

        #endregion
    }
}
