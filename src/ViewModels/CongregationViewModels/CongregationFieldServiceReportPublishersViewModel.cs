/*
 * Builds the list of publisher reports shown for one congregation field service report month. It
 * follows the parent report view model: when the parent raises a change for its selected report,
 * the new report is copied here. Changing the report, the sort order, the group, the filter or the
 * inactive switch rebuilds the list. The rebuild first keeps the reports for the selected month
 * whose person is in the chosen group, and then narrows them by the filter index. The result is
 * then joined to the person list and sorted by first name or by reversed full name.
 */
using JW_Scheduler.Models;
using JW_Scheduler.ViewModels.OtherViewModels;
using JW_Scheduler.Views.OtherViews;
using MicroMvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    class CongregationFieldServiceReportPublishersViewModel : ObservableObject
    {
        /// <summary>
        /// Delegate wrapping CongregationFieldServiceReportChanged. The constructor attaches it to
        /// the parent view model's PropertyChanged event.
        /// </summary>
        private readonly PropertyChangedEventHandler _selectedCongregationFieldServiceReportChangedEventHandler;
        private readonly CongregationFieldServiceReportViewModel _congregationFieldServiceReportViewModel;
        private CongregationFieldServiceReport _selectedCongregationFieldServiceReport;
        private bool _sortByFirstName;
        private List<PublisherReport> _publishersReports;
        private int _selectedFieldServiceGroupIndex;
        private int _selectedFilterIndex;
        private bool _includeInactive;

        /// <summary>
        /// Until the parent raises a change for its selected report,
        /// SelectedCongregationFieldServiceReport stays null and CreatePublisherReportsList does
        /// nothing.
        /// </summary>
        public CongregationFieldServiceReportPublishersViewModel(JWSchedulerDataObject jwSchedulerDataObject, CongregationFieldServiceReportViewModel congregationFieldServiceReportViewModel)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
            _congregationFieldServiceReportViewModel = congregationFieldServiceReportViewModel;
            _selectedCongregationFieldServiceReportChangedEventHandler = new PropertyChangedEventHandler(CongregationFieldServiceReportChanged);
            congregationFieldServiceReportViewModel.PropertyChanged += _selectedCongregationFieldServiceReportChangedEventHandler;
        }

        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        public CongregationFieldServiceReport SelectedCongregationFieldServiceReport
        {
            get
            {
                return _selectedCongregationFieldServiceReport;
            }
            set
            {
                // Assigning the same report reference again is ignored, so the list is rebuilt
                // only when the reference actually changes.
                if (_selectedCongregationFieldServiceReport != value)
                {
                    _selectedCongregationFieldServiceReport = value;
                    RaisePropertyChanged("SelectedCongregationFieldServiceReport");
                    CreatePublisherReportsList();
                }
            }
        }
        public bool SortByFirstName
        {
            get
            {
                return _sortByFirstName;
            }
            set
            {
                if (_sortByFirstName != value)
                {
                    _sortByFirstName = value;
                    RaisePropertyChanged("SortByFirstName");
                    CreatePublisherReportsList();
                }
            }
        }

        public List<PublisherReport> PublishersReports
        {
            get
            {
                return _publishersReports;
            }
            set
            {
                if (_publishersReports != value)
                {
                    _publishersReports = value;
                    RaisePropertyChanged("PublishersReports");
                }
            }
        }
        public string SelectedMonthName
        {
            get
            {
                // With no report selected the month label is an empty string instead of throwing
                // on a null Date.
                if (SelectedCongregationFieldServiceReport is null)
                {
                    return "";
                }
                // The "MMMM yyyy" pattern gives the full month name and the four-digit year,
                // formatted with the program's language culture.
                return SelectedCongregationFieldServiceReport.Date.ToString("MMMM yyyy", JWSchedulerDataObject.ProgramLanguageCultureInfo);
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
                    // SelectedFieldServiceGroup is computed from the index, so its binding is told
                    // to refresh as well.
                    RaisePropertyChanged("SelectedFieldServiceGroup");
                    CreatePublisherReportsList();
                }
            }
        }
        public FieldServiceGroup SelectedFieldServiceGroup
        {
            get
            {
                // An index outside FieldServiceGroupsListWithAll gives a placeholder group with ID
                // 0. The filters then match only persons whose FieldServiceGroupID is 0.
                if (JWSchedulerDataObject.FieldServiceGroupsListWithAll.ElementAtOrDefault(_selectedFieldServiceGroupIndex) is null)
                {
                    return new FieldServiceGroup() { ID = 0 };
                }
                else
                {
                    return JWSchedulerDataObject.FieldServiceGroupsListWithAll[_selectedFieldServiceGroupIndex];
                }
            }
        }
        public int SelectedFilterIndex
        {
            get
            {
                return _selectedFilterIndex;
            }
            set
            {
                if (_selectedFilterIndex != value)
                {
                    _selectedFilterIndex = value;
                    RaisePropertyChanged("SelectedFilterIndex");
                    CreatePublisherReportsList();
                }
            }
        }
        public bool IncludeInactive
        {
            get
            {
                return _includeInactive;
            }
            set
            {
                if (_includeInactive != value)
                {
                    _includeInactive = value;
                    RaisePropertyChanged("IncludeInactive");
                    CreatePublisherReportsList();
                }
            }
        }

        /// <summary>
        /// Rebuilds PublishersReports in two stages. First, a month-and-group query over
        /// PublisherReportsList is picked by filter 1 and IncludeInactive. Second, a person list is
        /// picked by the filter index and joined to those reports for sorting.
        /// </summary>
        public void CreatePublisherReportsList()
        {
            // With no report selected nothing is rebuilt, and the previous PublishersReports is
            // left unchanged.
            if (!(SelectedCongregationFieldServiceReport is null))
            {
                List<PublisherReport> publisherReports = new List<PublisherReport>();

                // Filter 1 keeps only reports with SharedInMinistry false, no Hours and blank
                // Remarks. Their person must have no DateOfFirstMonth, or one on or before the
                // report's month date. A group ID of -1 lets every group through.
                if (SelectedFilterIndex == 1 && IncludeInactive)
                {
                    publisherReports = JWSchedulerDataObject.PublisherReportsList.Where(x => x.Date.Date == SelectedCongregationFieldServiceReport.Date.Date && JWSchedulerDataObject.PersonsListReportHere.Where(y => y.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1).Any(z => z.PersonID == x.PersonID && (!z.DateOfFirstMonth.HasValue || (z.DateOfFirstMonth.HasValue && z.DateOfFirstMonth.Value.Date <= SelectedCongregationFieldServiceReport.Date.Date))) && x.SharedInMinistry == false && (x.Hours.HasValue ? false : string.IsNullOrWhiteSpace(x.Remarks))).ToList();
                }
                else if (SelectedFilterIndex == 1)
                {
                    publisherReports = JWSchedulerDataObject.PublisherReportsList.Where(x => x.Date.Date == SelectedCongregationFieldServiceReport.Date.Date && JWSchedulerDataObject.PersonsListReportHere.Where(y => y.Active && (y.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1)).Any(z => z.PersonID == x.PersonID && (!z.DateOfFirstMonth.HasValue || (z.DateOfFirstMonth.HasValue && z.DateOfFirstMonth.Value.Date <= SelectedCongregationFieldServiceReport.Date.Date))) && x.SharedInMinistry == false && (x.Hours.HasValue ? false : string.IsNullOrWhiteSpace(x.Remarks))).ToList();
                }
                else if (IncludeInactive)
                {
                    publisherReports = JWSchedulerDataObject.PublisherReportsList.Where(x => x.Date.Date == SelectedCongregationFieldServiceReport.Date.Date && JWSchedulerDataObject.PersonsListReportHere.Where(y => y.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1).Any(y => y.PersonID == x.PersonID)).ToList();
                }
                else
                {
                    publisherReports = JWSchedulerDataObject.PublisherReportsList.Where(x => x.Date.Date == SelectedCongregationFieldServiceReport.Date.Date && JWSchedulerDataObject.PersonsListReportHere.Where(y => y.Active && (y.FieldServiceGroupID == SelectedFieldServiceGroup.ID || SelectedFieldServiceGroup.ID == -1)).Any(y => y.PersonID == x.PersonID)).ToList();
                }

                // With filter 0, 1 or any index not listed below, the join uses the whole person
                // list, so only the first query narrows the result.
                var tempPersons = JWSchedulerDataObject.PersonsListReportHere;

                // Filters 2 to 5 keep persons with privilege E, MS, PUB or UBP respectively.
                if (SelectedFilterIndex == 2)
                {
                    tempPersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.Privilege == UI_Objects.Enums.Privilege.E).ToList();
                }
                else if (SelectedFilterIndex == 3)
                {
                    tempPersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.Privilege == UI_Objects.Enums.Privilege.MS).ToList();
                }
                else if (SelectedFilterIndex == 4)
                {
                    tempPersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.Privilege == UI_Objects.Enums.Privilege.PUB).ToList();
                }
                else if (SelectedFilterIndex == 5)
                {
                    tempPersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.Privilege == UI_Objects.Enums.Privilege.UBP).ToList();
                }
                else if (SelectedFilterIndex == 7)
                {
                    tempPersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.PioneerStatus == UI_Objects.Enums.PioneerStatusTypes.RegularPioneer).ToList();
                }
                else if (SelectedFilterIndex == 8)
                {
                    tempPersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.PioneerStatus == UI_Objects.Enums.PioneerStatusTypes.SpecialPioneer).ToList();
                }
                else if (SelectedFilterIndex == 9)
                {
                    tempPersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.PioneerStatus == UI_Objects.Enums.PioneerStatusTypes.FieldMissionary).ToList();
                }

                // Filter 6 is not a person filter. It keeps a report when the person's
                // PioneerStatus is AuxiliaryPioneer or when the report's own AP flag is set.
                if (SelectedFilterIndex == 6)
                {
                    tempPersons = JWSchedulerDataObject.PersonsListReportHere;

                    // The early return stops the general join below from replacing this result.
                    PublishersReports = publisherReports.Join(tempPersons, option => option.PersonID, type => type.PersonID, (option, type) => new { option = option, type = type }).Where(a => (a.type.PioneerStatus == UI_Objects.Enums.PioneerStatusTypes.AuxiliaryPioneer) || a.option.AP).OrderBy(a => SortByFirstName ? a.type.FirstName : a.type.FullNameReverse).Select(a => a.option).ToList();

                    return;
                }

                // The inner join drops reports whose person is not in tempPersons, and the person
                // is used only for ordering. For example, with SortByFirstName false, reports are
                // ordered by FullNameReverse.
                PublishersReports = publisherReports.Join(tempPersons, option => option.PersonID, type => type.PersonID, (option, type) => new { option = option, type = type }).OrderBy(a => SortByFirstName ? a.type.FirstName : a.type.FullNameReverse).Select(a => a.option).ToList();
            }
        }

        private void CongregationFieldServiceReportChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other parent property are ignored. Assigning through the property
            // setter rebuilds the list only when the report differs.
            if (e.PropertyName == "SelectedCongregationFieldServiceReport")
            {
                SelectedCongregationFieldServiceReport = _congregationFieldServiceReportViewModel.SelectedCongregationFieldServiceReport;
            }
        }
    }
}
