/*
 * Holds the print and save options the user picks: layout toggles, the chosen report type and
 * template, year, month and week ranges, selected people and territories, territory filters and
 * email settings. Most setters store a value and raise PropertyChanged only when the new value
 * differs by the != comparison, so setting the same value again does nothing. Some setters also
 * change related state: turning off SeparateByGroup or OnePagePerGroup clears SendIndividually, a
 * template change may clear it and then calls UpdateView, a month change calls SetWeeks, and
 * territory category, filter or data changes call SetTerritoriesListFiltered. The computed
 * properties are rebuilt on every read from SelectedReportType and from the shared
 * JWSchedulerDataObject lists.
 */
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views;
using MicroMvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JW_Scheduler.ViewModels.PrintingViewModels
{
    partial class SaveAndPrintViewModel : ObservableObject
    {
        #region Properties
        /// <summary>
        /// These five auto-properties raise no PropertyChanged, so a value set from code is stored
        /// but bound controls are not told about it.
        /// </summary>
        public bool ShowStateProvince { get; set; }
        public bool ShowName { get; set; }
        public bool ShowPhone { get; set; }
        public bool IncludeNotHomeAndHomeColumns { get; set; }
        public bool CombinedMeetingAttendance { get; set; }
        public bool IncludeAddresses
        {
            get
            {
                return _includeAddresses;
            }
            set
            {
                if (_includeAddresses != value)
                {
                    _includeAddresses = value;
                    // The notification is raised only when the flag actually flips, so bindings do
                    // not refresh on a repeated set.
                    RaisePropertyChanged("IncludeAddresses");
                }
            }
        }
        public bool SeparateByGroup
        {
            get
            {
                return _separateByGroup;
            }
            set
            {
                if (_separateByGroup != value)
                {
                    _separateByGroup = value;

                    // SendIndividually is cleared before the notifications below, so bindings that
                    // re-read CanSendIndividually already see it off. Its own setter raises a
                    // notification only if it was true.
                    if (!value)
                    {
                        SendIndividually = false;
                    }

                    RaisePropertyChanged("SeparateByGroup");
                    // CanSendIndividually is raised here because it depends on this flag, even
                    // though it is not a field set in this setter.
                    RaisePropertyChanged("CanSendIndividually");
                }
            }
        }
        public bool OnePagePerGroup
        {
            get
            {
                return _onePagePerGroup;
            }
            set
            {
                if (_onePagePerGroup != value)
                {
                    _onePagePerGroup = value;

                    // Same rule as SeparateByGroup: once either grouping flag is off, sending
                    // individually is switched off too, and CanSendIndividually is raised again.
                    if (!value)
                    {
                        SendIndividually = false;
                    }

                    RaisePropertyChanged("OnePagePerGroup");
                    RaisePropertyChanged("CanSendIndividually");
                }
            }
        }
        /// <summary>
        /// Built on every read from the UI strings plus the congregation's custom label. For
        /// example, Include "Include", Territory "Territory", Notes "Notes" and label "Keys" give
        /// "Include Territory Notes 1 (Keys)". No notification is raised when the label changes.
        /// </summary>
        public string IncludeTerritoryCardsNotes1Text => JWSchedulerDataObject.ProgramUI.Include + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Territory + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Notes + " 1 (" + JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes1 + ")";
        /// <summary>
        /// Same text as the notes 1 version, but with " 2 (" and the second custom notes label.
        /// </summary>
        public string IncludeTerritoryCardsNotes2Text => JWSchedulerDataObject.ProgramUI.Include + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Territory + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.Notes + " 2 (" + JWSchedulerDataObject.CongregationTerritory.CustomTerritoryNotes2 + ")";
        public string SelectedPublicSpeakerCongregationID
        {
            get
            {
                return _selectedPublicSpeakerCongregationID;
            }
            set
            {
                if (_selectedPublicSpeakerCongregationID != value)
                {
                    _selectedPublicSpeakerCongregationID = value;
                    RaisePropertyChanged("SelectedPublicSpeakerCongregationID");
                }
            }
        }
        /// <summary>
        /// SelectedMeetingAttendanceType is raised as well because it is computed from this index.
        /// </summary>
        public int SelectedMeetingAttendanceTypeIndex
        {
            get
            {
                return _selectedMeetingAttendanceTypeIndex;
            }
            set
            {
                if (_selectedMeetingAttendanceTypeIndex != value)
                {
                    _selectedMeetingAttendanceTypeIndex = value;
                    RaisePropertyChanged("SelectedMeetingAttendanceTypeIndex");
                    RaisePropertyChanged("SelectedMeetingAttendanceType");
                }
            }
        }
        /// <summary>
        /// A plain cast of the index: index 0 gives the member with value 0. An index with no
        /// matching member gives an unnamed enum value rather than an error.
        /// </summary>
        public MeetingAttendanceTypesWithCombined SelectedMeetingAttendanceType => (MeetingAttendanceTypesWithCombined)SelectedMeetingAttendanceTypeIndex;
        public bool SendIndividually
        {
            get
            {
                return _sendIndividually;
            }
            set
            {
                // The setter is also called by the grouping flags and by SelectedTemplate to force
                // this option off.
                if (_sendIndividually != value)
                {
                    _sendIndividually = value;
                    RaisePropertyChanged("SendIndividually");
                }
            }
        }
        /// <summary>
        /// Returns a new list on each read, so an edited template collection is seen without extra
        /// notification.
        /// </summary>
        public List<Template> TemplatesAvailable
        {
            get
            {
                // The CO variant has no templates of its own type. It borrows every
                // S21PublisherCards template as-is, without the name grouping used below.
                if (SelectedReportType == ReportTypes.S21PublisherCardsForCO)
                {
                    return JWSchedulerDataObject.Templates.Where(x => x.Type == ReportTypes.S21PublisherCards.ToString()).ToList();
                }

                // Templates are matched when their Type string equals the enum name. Only the
                // first template for each Name is kept, in source order. For example, two
                // templates named "A" of the selected type yield one entry.
                return JWSchedulerDataObject.Templates
                    .Where(x => x.Type == SelectedReportType.ToString())
                    .GroupBy(x => x.Name)
                    .Select(y => y.First()).ToList();
            }
        }
        // The ten src/Templates folders, in the order of the SelectedReportCategoryIndex (0-9) that MainViewModel's NavigatePrint... set
        private static readonly string[] ReportCategoryFolders = { "Congregation", "Secretary", "Persons", "Meetings", "PublicTalks", "FieldService", "Duties", "Territories", "Maintenance", "CircuitOverseer" };
        // The selected category's report types: those whose templates sit in its folder, and with the CO's the ones that MainViewModel's
        // NavigatePrint... commands choose with that category (S21PublisherCardsForCO takes the S21PublisherCards templates)
        public List<ReportTypes> ReportTypesAvailable
        {
            // Each template's category is the name of the folder two levels above its file. For
            // example, ".../Templates/Secretary/Cards/x.docx" gives "Secretary", which is compared
            // with the folder at SelectedReportCategoryIndex. An out-of-range index makes
            // ElementAtOrDefault return null, so no template matches.
            get
            {
                // Type strings that do not parse as ReportTypes become NotSelected and are
                // dropped. Distinct keeps the first occurrence of each type, in template order.
                List<ReportTypes> reportTypes = JWSchedulerDataObject.Templates
                    .Where(x => System.IO.Directory.GetParent(x.FilePath).Parent.Name == ReportCategoryFolders.ElementAtOrDefault(SelectedReportCategoryIndex))
                    .Select(x => System.Enum.TryParse(x.Type, out ReportTypes reportType) ? reportType : ReportTypes.NotSelected)
                    .Where(x => x != ReportTypes.NotSelected).Distinct().ToList();

                // For the CO category, three fixed types are appended after the folder-derived
                // ones, whether or not their templates sit in that folder.
                if (SelectedReportCategory == ReportCategories.CO)
                {
                    reportTypes.AddRange(new[] { ReportTypes.S21PublisherCardsForCO, ReportTypes.TerritoryAssignmentRecords, ReportTypes.PersonContactInformation });
                }

                return reportTypes;
            }
        }
        public Template SelectedTemplate
        {
            get
            {
                return _selectedTemplate;
            }
            set
            {
                // The order matters: the template is stored and announced first, then
                // SendIndividually may be cleared, and UpdateView runs last with the new template
                // in place.
                if (_selectedTemplate != value)
                {
                    _selectedTemplate = value;
                    RaisePropertyChanged("SelectedTemplate");

                    // A null template skips the path check but still reaches UpdateView.
                    if (SelectedTemplate != null)
                    {
                        // Any file path containing "_4" forces SendIndividually off. The check is
                        // a plain substring match on the whole path.
                        if (SelectedTemplate.FilePath.Contains("_4"))
                        {
                            SendIndividually = false;
                        }
                    }

                    // Called on every real change, including a change to null.
                    UpdateView();
                }
            }
        }
        public int SelectedFieldServiceGroupIndex
        {
            get
            {
                return _selectedFieldServiceGroupIndex;
            }
            set
            {
                if (_selectedFieldServiceGroupIndex != value)
                {
                    _selectedFieldServiceGroupIndex = value;
                    RaisePropertyChanged("SelectedFieldServiceGroupIndex");
                }
            }
        }
        public bool ReportNeedsYears
        {
            get
            {
                // True for seven report types, which need a year. None of these also appear in the
                // month, multiple-month or week lists, and S21PublisherCardsForCO is not among
                // them. Nothing raises a notification for this flag, so it is only re-read when
                // bindings refresh for another reason.
                return SelectedReportType == ReportTypes.S10CongregationAnalysisReport
                    || SelectedReportType == ReportTypes.S88MeetingAttendanceRecord
                    || SelectedReportType == ReportTypes.S21PublisherCards
                    || SelectedReportType == ReportTypes.RegularPioneerHours
                    || SelectedReportType == ReportTypes.TerritoryAssignmentRecords
                    || SelectedReportType == ReportTypes.MaintenanceCalendar
                    || SelectedReportType == ReportTypes.MaintenanceScheduleYearly;
            }
        }
        public bool ReportNeedsMonth
        {
            get
            {
                // True for seventeen single-month report types. Every type in ReportNeedsWeeks is
                // also in this list, and none of them is in the year or multiple-month lists.
                return SelectedReportType == ReportTypes.WeeklyOverview
                    || SelectedReportType == ReportTypes.CongregationSummary
                    || SelectedReportType == ReportTypes.LifeAndMinistrySchedule
                    || SelectedReportType == ReportTypes.ChairmanOutline
                    || SelectedReportType == ReportTypes.CongregationFieldServiceSummary
                    || SelectedReportType == ReportTypes.GroupFieldServiceSummary
                    || SelectedReportType == ReportTypes.PublishersFieldServiceSummary
                    || SelectedReportType == ReportTypes.PersonsNoReport
                    || SelectedReportType == ReportTypes.JWOrgSummary
                    || SelectedReportType == ReportTypes.Pioneers
                    || SelectedReportType == ReportTypes.GroupFieldServiceReportsCollection
                    || SelectedReportType == ReportTypes.PublicSpeakersAvailability
                    || SelectedReportType == ReportTypes.MaintenanceScheduleMonthly
                    || SelectedReportType == ReportTypes.AssignmentSlips
                    || SelectedReportType == ReportTypes.SchoolWorksheets
                    || SelectedReportType == ReportTypes.FieldServiceSchedule
                    || SelectedReportType == ReportTypes.PublicWitnessingSchedule;
            }
        }
        public bool ReportNeedsMultipleMonths
        {
            get
            {
                // True for fourteen report types that take a start and end month
                // (SelectedStartMonth, SelectedEndMonth). None of them is also in the year or
                // single-month lists.
                return SelectedReportType == ReportTypes.CongregationEvents
                    || SelectedReportType == ReportTypes.AllAssignmentsAndDutiesByPerson
                    || SelectedReportType == ReportTypes.SchoolUsageHistory
                    || SelectedReportType == ReportTypes.NonSchoolUsageHistory
                    || SelectedReportType == ReportTypes.DutiesUsageHistory
                    || SelectedReportType == ReportTypes.PublicTalkSchedule
                    || SelectedReportType == ReportTypes.PublicTalkAssignments
                    || SelectedReportType == ReportTypes.UpcomingPublicSpeakers
                    || SelectedReportType == ReportTypes.VisitingSpeakerInvitations
                    || SelectedReportType == ReportTypes.DutiesSchedule
                    || SelectedReportType == ReportTypes.CleaningSchedule
                    || SelectedReportType == ReportTypes.GardenCareSchedule
                    || SelectedReportType == ReportTypes.MaintenanceDutiesByPerson
                    || SelectedReportType == ReportTypes.CircuitOverseerReport;
            }
        }
        public bool ReportNeedsWeeks
        {
            get
            {
                // These seven types are a subset of ReportNeedsMonth, so weeks are always chosen
                // within one selected month.
                return SelectedReportType == ReportTypes.WeeklyOverview
                    || SelectedReportType == ReportTypes.LifeAndMinistrySchedule
                    || SelectedReportType == ReportTypes.ChairmanOutline
                    || SelectedReportType == ReportTypes.AssignmentSlips
                    || SelectedReportType == ReportTypes.SchoolWorksheets
                    || SelectedReportType == ReportTypes.FieldServiceSchedule
                    || SelectedReportType == ReportTypes.PublicWitnessingSchedule;
            }
        }
        public bool ReportNeedsTerritories
        {
            get
            {
                // True for the five territory report types that read SelectedTerritoryObjects and
                // the territory filters.
                return SelectedReportType == ReportTypes.TerritoryCards
                    || SelectedReportType == ReportTypes.TerritoryAddresses 
                    || SelectedReportType == ReportTypes.LetterWritingMaps
                    || SelectedReportType == ReportTypes.PhoneWitnessingMaps
                    || SelectedReportType == ReportTypes.TerritoryNotes;
            }
        }
        public ObservableCollection<Year> YearsList
        {
            get
            {
                return _yearsList;
            }
            set
            {
                // Replacing the whole collection raises YearsList. Adding or removing items in
                // place relies on the collection's own change events instead.
                if (_yearsList != value)
                {
                    _yearsList = value;
                    RaisePropertyChanged("YearsList");
                }
            }
        }
        public Year SelectedYear
        {
            get
            {
                return _selectedYear;
            }
            set
            {
                if (_selectedYear != value)
                {
                    _selectedYear = value;
                    RaisePropertyChanged("SelectedYear");
                }
            }
        }
        public ObservableCollection<Month> MonthsList 
        {
            get
            {
                return _monthsList;
            }
            set
            {
                if (_monthsList != value)
                {
                    _monthsList = value;
                    RaisePropertyChanged("MonthsList");
                }
            }
        }
        public ObservableCollection<Week> Weeks
        {
            get
            {
                return _weeks;
            }
            set
            {
                if (_weeks != value)
                {
                    _weeks = value;
                    RaisePropertyChanged("Weeks");
                }
            }
        }
        public Month SelectedMonth 
        {
            get
            {
                return _selectedMonth;
            }
            set
            {
                if (_selectedMonth != value)
                {
                    // SetWeeks runs after the notification and only on a real change, so picking
                    // the same month again leaves Weeks untouched.
                    _selectedMonth = value;
                    RaisePropertyChanged("SelectedMonth");
                    SetWeeks();
                }
            }
        }
        public Month SelectedStartMonth
        {
            get
            {
                return _selectedStartMonth;
            }
            set
            {
                if (_selectedStartMonth != value)
                {
                    _selectedStartMonth = value;
                    RaisePropertyChanged("SelectedStartMonth");
                }
            }
        }
        public Month SelectedEndMonth
        {
            get
            {
                return _selectedEndMonth;
            }
            set
            {
                if (_selectedEndMonth != value)
                {
                    _selectedEndMonth = value;
                    RaisePropertyChanged("SelectedEndMonth");
                }
            }
        }
        public ObservableCollection<object> SelectedPersonObjects
        {
            get
            {
                return _selectedPersonObjects;
            }
            set
            {
                // The change check compares references, so changing the items of the current
                // collection does not pass through here.
                if (_selectedPersonObjects != value)
                {
                    _selectedPersonObjects = value;
                    RaisePropertyChanged("SelectedPersonObjects");
                }
            }
        }
        /// <summary>
        /// Re-raises the notification for the same collection instance. Callers use it after
        /// changing the selection in place, since the setter would skip an unchanged reference.
        /// </summary>
        public void SelectedPersonsChanged()
        {
            RaisePropertyChanged("SelectedPersonObjects");
        }
        public int SelectedTerritoryCategoryIndex
        {
            get
            {
                return _selectedTerritoryCategoryIndex;
            }
            set
            {
                if (_selectedTerritoryCategoryIndex != value)
                {
                    // The notification is raised before SetTerritoriesListFiltered, so any handler
                    // sees the new index when the list is rebuilt.
                    _selectedTerritoryCategoryIndex = value;
                    RaisePropertyChanged("SelectedTerritoryCategoryIndex");
                    SetTerritoriesListFiltered();
                }
            }
        }
        /// <summary>
        /// ElementAtOrDefault returns the default value instead of throwing when the index is out
        /// of range, for example -1 when nothing is selected.
        /// </summary>
        public TerritoryCategory SelectedTerritoryCategory => JWSchedulerDataObject.TerritoryCategoriesListWithAll.ElementAtOrDefault(SelectedTerritoryCategoryIndex);
        public int SelectedTerritoryFilterIndex
        {
            get
            {
                return _selectedTerritoryFilterIndex;
            }
            set
            {
                if (_selectedTerritoryFilterIndex != value)
                {
                    // CanSelectSubFilter and TerritoryFilterDataList are raised so the sub-filter
                    // list is rebuilt for the new filter type before the territory list is
                    // filtered again. SelectedTerritoryDataID keeps its previous value here.
                    _selectedTerritoryFilterIndex = value;
                    RaisePropertyChanged("SelectedTerritoryFilterIndex");
                    RaisePropertyChanged("CanSelectSubFilter");
                    RaisePropertyChanged("TerritoryFilterDataList");
                    SetTerritoriesListFiltered();
                }
            }
        }
        /// <summary>
        /// True only for the four filter types that have a second-level choice, which are the same
        /// four TerritoryFilterDataList fills beyond "All".
        /// </summary>
        public bool CanSelectSubFilter => SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Type || SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Area || SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.AssignedTo || SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Group;
        public int SelectedTerritoryDataID
        {
            get
            {
                return _selectedTerritoryDataID;
            }
            set
            {
                // Any real change re-filters the territory list straight away, after the
                // notification.
                if (_selectedTerritoryDataID != value)
                {
                    _selectedTerritoryDataID = value;
                    RaisePropertyChanged("SelectedTerritoryDataID");
                    SetTerritoriesListFiltered();
                }
            }
        }
        public Dictionary<int, string> TerritoryFilterDataList
        {
            get
            {
                // A new dictionary is built on every read, and it always starts with key -1
                // meaning "All". For filter types other than the four below, that is the only
                // entry.
                Dictionary<int, string> dictionary = new Dictionary<int, string> { { -1, JWSchedulerDataObject.ProgramUI.All } };

                // Keys are positions in the TerritoryTypes list. IndexOf returns the first match,
                // so for example ["A","B"] gives {-1: All, 0: A, 1: B}.
                if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Type) //Type
                {
                    foreach (string item in JWSchedulerDataObject.ProgramUI.TerritoryTypes)
                    {
                        dictionary.Add(JWSchedulerDataObject.ProgramUI.TerritoryTypes.IndexOf(item), item);
                    }
                }
                else if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Area) //Area
                {
                    // Area entries use the area ID as key, so the selected data ID is an area ID,
                    // not a list position.
                    foreach (TerritoryArea item in JWSchedulerDataObject.TerritoryAreasList)
                    {
                        dictionary.Add(item.ID, item.Name);
                    }
                }
                else if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.AssignedTo) //Person
                {
                    // Person ID 0 is skipped, and a person ID already present keeps its first name
                    // instead of being added again.
                    foreach (Person item in JWSchedulerDataObject.PersonListAssignTerritory.Where(x => x.PersonID != 0))
                    {
                        if (!dictionary.ContainsKey(item.PersonID))
                        {
                            dictionary.Add(item.PersonID, item.FullNameReverseComma);
                        }
                    }
                }
                else if (SelectedTerritoryFilterIndex == (int)TerritoryFilterTypes.Group) //Group
                {
                    // Only groups with an ID above zero are listed. Repeated IDs are skipped the
                    // same way as for persons.
                    foreach (FieldServiceGroup item in JWSchedulerDataObject.FieldServiceGroupsList.Where(x => x.ID > 0))
                    {
                        if (!dictionary.ContainsKey(item.ID))
                        {
                            dictionary.Add(item.ID, item.Name);
                        }
                    }
                }

                return dictionary;
            }
        }
        /// <summary>
        /// These three auto-properties raise no PropertyChanged and trigger no re-filtering when
        /// set.
        /// </summary>
        public int SelectedTerritoryTypeIndex { get; set; }
        public int SelectedTerritoryAreaIndex { get; set; }
        public int SelectedTerritoryNotesType { get; set; }
        public List<Territory> TerritoriesList 
        {
            get
            {
                return _territoriesList;
            }
            // TerritoriesList is a plain List, so bindings are refreshed only when a new list
            // instance is assigned here.
            set
            {
                if (_territoriesList != value)
                {
                    _territoriesList = value;
                    RaisePropertyChanged("TerritoriesList");
                }
            }
        }
        public ObservableCollection<object> SelectedTerritoryObjects
        {
            get
            {
                return _selectedTerritoryObjects;
            }
            set
            {
                if (_selectedTerritoryObjects != value)
                {
                    _selectedTerritoryObjects = value;
                    RaisePropertyChanged("SelectedTerritoryObjects");
                }
            }
        }
        /// <summary>
        /// Same purpose as SelectedPersonsChanged: it announces in-place changes to the selected
        /// territories collection.
        /// </summary>
        public void SelectedTerritorysChanged()
        {
            RaisePropertyChanged("SelectedTerritoryObjects");
        }
        /// <summary>
        /// Plain auto-property with no notification, like the other index options above.
        /// </summary>
        public int TerritoryAddressStatusTypeIndex { get; set; }
        public EmailAttachment Attachment
        {
            get
            {
                return _attachment;
            }
            set
            {
                // The reference comparison means assigning the same attachment object again raises
                // nothing.
                if (_attachment != value)
                {
                    _attachment = value;
                    RaisePropertyChanged("Attachment");
                }
            }
        }
        /// <summary>
        /// Plain auto-property, so a filter set from code is not announced to bindings.
        /// </summary>
        public EmailSpecialFilterTypes EmailSpecialFilter { get; set; }
        public bool CreateNewEmail
        {
            get
            {
                return _createNewEmail;
            }
            set
            {
                // Only a real change of the flag is announced.
                if (_createNewEmail != value)
                {
                    _createNewEmail = value;
                    RaisePropertyChanged("CreateNewEmail");
                }
            }
        }
        public int SelectedPublishersFieldServiceDetailedType
        {
            get
            {
                return _selectedPublishersFieldServiceDetailedType;
            }
            set
            {
                // Stored as a raw int, with no range check on the value.
                if (_selectedPublishersFieldServiceDetailedType != value)
                {
                    _selectedPublishersFieldServiceDetailedType = value;
                    RaisePropertyChanged("SelectedPublishersFieldServiceDetailedType");
                }
            }
        }
        public int SelectedSlipOption
        {
            get
            {
                return _selectedSlipOption;
            }
            set
            {
                // Stored as a raw int, with no range check, like the detailed-type option above.
                if (_selectedSlipOption != value)
                {
                    _selectedSlipOption = value;
                    RaisePropertyChanged("SelectedSlipOption");
                }
            }
        }
        public CongregationEvent NextCOVisit
        {
            get
            {
                return _nextCOVisit;
            }
            set
            {
                // ShowNoNextCOVisit is raised as well because it depends on this visit.
                if (_nextCOVisit != value)
                {
                    _nextCOVisit = value;
                    RaisePropertyChanged("NextCOVisit");
                    RaisePropertyChanged("ShowNoNextCOVisit");
                }
            }
        }
        #endregion
    }
}
