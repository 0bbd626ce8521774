/*
 * Backs the monthly congregation field service report screen. Selecting a
 * CongregationFieldServiceReport either reloads the figures and name lists stored on it, when it
 * is submitted, or recomputes them from PublisherReports and the person lists. The recomputed
 * figures are split into publishers, auxiliary, regular and special pioneers, field missionaries,
 * branch reporters and active publishers. Each category keeps a newline-separated name list,
 * matching hours and Bible-study lists, and totals; the Show commands copy these into the shared
 * window properties before opening a dialog bound to this object. Submitting classifies reporting
 * persons, asks for confirmation, then copies the live figures onto the report and updates the
 * persons' Active and Regular flags; unsubmitting clears the report and recomputes.
 */
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.Views.CongregationViews;
using JW_Scheduler.Views.OtherViews;
using System.Runtime.CompilerServices;

namespace JW_Scheduler.ViewModels.CongregationViewModels
{
    /// <summary>
    /// Change notification comes from ObservableObject through RaisePropertyChanged with property
    /// names passed as strings, so renaming a property means renaming its string as well or
    /// bindings stop updating.
    /// </summary>
    public class CongregationFieldServiceReportViewModel : ObservableObject
    {
        //Constructors
        public CongregationFieldServiceReportViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            // Only stores the shared data object. No figures are computed until
            // SelectedCongregationFieldServiceReport is set, so every category property starts at
            // its empty string or zero default.
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

      
        #region Properties

        //Constructor Parameters
        public JWSchedulerDataObject JWSchedulerDataObject { get; }
        /// <summary>
        /// The selected report drives every other property in this class. Its Submitted flag
        /// decides whether the values come from the report's stored fields or are calculated from
        /// the current PublisherReports.
        /// </summary>
        public CongregationFieldServiceReport SelectedCongregationFieldServiceReport
        {
            get
            {
                return _selectedCongregationFieldServiceReport;
            }
            set
            {
                // The reference check skips notifications and the full recalculation when the same
                // report is assigned again. This is why ProcessSubmitFieldServiceReport calls
                // SetAllData itself after assigning the report.
                if (_selectedCongregationFieldServiceReport != value)
                {
                    _selectedCongregationFieldServiceReport = value;
                    RaisePropertyChanged("SelectedCongregationFieldServiceReport");
                    RaisePropertyChanged("IsCongregationFieldServiceReportSelected");

                    // Runs after the two notifications so the selection is visible before the
                    // category properties change. When the value is null, each Set method returns
                    // without touching its fields, so they keep whatever they last held.
                    SetAllData();
                }
            }
        }
        /// <summary>
        /// Read-only and derived from the selection. It is refreshed only because the
        /// SelectedCongregationFieldServiceReport setter raises its name explicitly.
        /// </summary>
        public bool IsCongregationFieldServiceReportSelected
        {
            get
            {
                return SelectedCongregationFieldServiceReport != null;
            }
        }
        /// <summary>
        /// Builds a new list on every read, newest Date first. A binding sees items added to
        /// CongregationFieldServiceReports only when it re-reads this property.
        /// </summary>
        public List<CongregationFieldServiceReport> CongregationFieldServiceReportsList { get { return JWSchedulerDataObject.CongregationFieldServiceReports.OrderByDescending(x => x.Date).ToList(); } }
        private CongregationFieldServiceReport _selectedCongregationFieldServiceReport;
        /// <summary>
        /// Formats the report Date as the full month name plus four-digit year in the program's
        /// culture. It gives an empty string with no selection, and CopyListDataExecute uses it as
        /// the first clipboard line.
        /// </summary>
        public string SelectedMonthName { get { return SelectedCongregationFieldServiceReport == null ? "" : SelectedCongregationFieldServiceReport.Date.ToString("MMMM yyyy", JWSchedulerDataObject.ProgramLanguageCultureInfo); } }
        /// <summary>
        /// A null selection and an unsubmitted report both show the NotSubmitted text. The same
        /// two-way split drives the colour and the button caption on the next two lines.
        /// </summary>
        public string SubmittedMessage { get { return SelectedCongregationFieldServiceReport == null || !SelectedCongregationFieldServiceReport.Submitted ? JWSchedulerDataObject.ProgramUI.NotSubmitted : JWSchedulerDataObject.ProgramUI.Submitted; } }
        /// <summary>
        /// Green only for a selected, submitted report; red covers both no selection and not
        /// submitted.
        /// </summary>
        public Brush SubmittedMessageColour { get { return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted ? Brushes.DarkGreen : Brushes.Red; } }
        /// <summary>
        /// The caption offers to undo when the report is already submitted and to submit otherwise.
        /// This matches the two branches of SubmitFieldServiceReportExecute.
        /// </summary>
        public string SubmittedButtonText { get { return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted ? JWSchedulerDataObject.ProgramUI.UndoSubmit : JWSchedulerDataObject.ProgramUI.SubmittedToBranch; } }

        //UI Properties
        public string PublishersList { get { return _publishersList; } set { if (_publishersList != value) { _publishersList = value; RaisePropertyChanged("PublishersList"); } } }
        /// <summary>
        /// Holds one display name per line, in the same order as PublishersBSList. A name carries a
        /// late suffix when the report came from AddLate.
        /// </summary>
        private string _publishersList = "";
        /// <summary>
        /// A plain auto-property that raises no change notification. Its text reaches the screen
        /// only through ShowPublishersExecute copying it into BSList before a dialog opens.
        /// </summary>
        public string PublishersBSList { get; set; } = "";
        /// <summary>
        /// The number of names written to PublishersList by SetPublisherData, or the stored count
        /// when the report is submitted.
        /// </summary>
        public int PublishersCount { get { return _publishersCount; } set { if (_publishersCount != value) { _publishersCount = value; RaisePropertyChanged("PublishersCount"); } } }
        private int _publishersCount;
        public int PublishersBibleStudies { get { return _publishersBibleStudies; } set { if (_publishersBibleStudies != value) { _publishersBibleStudies = value; RaisePropertyChanged("PublishersBibleStudies"); } } }
        private int _publishersBibleStudies;
        /// <summary>
        /// AuxiliaryPioneersList, AuxiliaryPioneersHoursList and AuxiliaryPioneersBSList are
        /// parallel: line n of each belongs to the same person. CopyListDataExecute depends on that
        /// alignment to join them row by row.
        /// </summary>
        public string AuxiliaryPioneersList { get { return _auxiliaryPioneersList; } set { if (_auxiliaryPioneersList != value) { _auxiliaryPioneersList = value; RaisePropertyChanged("AuxiliaryPioneersList"); } } }
        private string _auxiliaryPioneersList = "";
        public string AuxiliaryPioneersHoursList { get; set; } = "";
        public string AuxiliaryPioneersBSList { get; set; } = "";
        public int AuxiliaryPioneersCount { get { return _auxiliaryPioneersCount; } set { if (_auxiliaryPioneersCount != value) { _auxiliaryPioneersCount = value; RaisePropertyChanged("AuxiliaryPioneersCount"); } } }
        private int _auxiliaryPioneersCount;
        /// <summary>
        /// The sum of the listed hours, rounded to one decimal place by SetAuxiliaryPioneerData.
        /// </summary>
        public float AuxiliaryPioneersHours { get { return _auxiliaryPioneersHours; } set { if (_auxiliaryPioneersHours != value) { _auxiliaryPioneersHours = value; RaisePropertyChanged("AuxiliaryPioneersHours"); } } }
        private float _auxiliaryPioneersHours;
        public int AuxiliaryPioneersBibleStudies { get { return _auxiliaryPioneersBibleStudies; } set { if (_auxiliaryPioneersBibleStudies != value) { _auxiliaryPioneersBibleStudies = value; RaisePropertyChanged("AuxiliaryPioneersBibleStudies"); } } }
        private int _auxiliaryPioneersBibleStudies;
        public string RegularPioneersList { get { return _regularPioneersList; } set { if (_regularPioneersList != value) { _regularPioneersList = value; RaisePropertyChanged("RegularPioneersList"); } } }
        private string _regularPioneersList = "";
        /// <summary>
        /// A non-notifying companion of RegularPioneersList. It is read through the window
        /// properties or copied onto the report at submission.
        /// </summary>
        public string RegularPioneersHoursList { get; set; } = "";
        public string RegularPioneersBSList { get; set; } = "";
        public int RegularPioneersCount { get { return _regularPioneersCount; } set { if (_regularPioneersCount != value) { _regularPioneersCount = value; RaisePropertyChanged("RegularPioneersCount"); } } }
        private int _regularPioneersCount;
        public float RegularPioneersHours { get { return _regularPioneersHours; } set { if (_regularPioneersHours != value) { _regularPioneersHours = value; RaisePropertyChanged("RegularPioneersHours"); } } }
        private float _regularPioneersHours;
        public int RegularPioneersBibleStudies { get { return _regularPioneersBibleStudies; } set { if (_regularPioneersBibleStudies != value) { _regularPioneersBibleStudies = value; RaisePropertyChanged("RegularPioneersBibleStudies"); } } }
        private int _regularPioneersBibleStudies;
        public string SpecialPioneersList { get { return _specialPioneersList; } set { if (_specialPioneersList != value) { _specialPioneersList = value; RaisePropertyChanged("SpecialPioneersList"); } } }
        private string _specialPioneersList = "";
        /// <summary>
        /// A non-notifying companion of SpecialPioneersList, aligned line for line with it.
        /// </summary>
        public string SpecialPioneersHoursList { get; set; } = "";
        public string SpecialPioneersBSList { get; set; } = "";
        public int SpecialPioneersCount { get { return _specialPioneersCount; } set { if (_specialPioneersCount != value) { _specialPioneersCount = value; RaisePropertyChanged("SpecialPioneersCount"); } } }
        private int _specialPioneersCount;
        public float SpecialPioneersHours { get { return _specialPioneersHours; } set { if (_specialPioneersHours != value) { _specialPioneersHours = value; RaisePropertyChanged("SpecialPioneersHours"); } } }
        private float _specialPioneersHours;
        public int SpecialPioneersBibleStudies { get { return _specialPioneersBibleStudies; } set { if (_specialPioneersBibleStudies != value) { _specialPioneersBibleStudies = value; RaisePropertyChanged("SpecialPioneersBibleStudies"); } } }
        private int _specialPioneersBibleStudies;
        public string FieldMissionariesList { get { return _fieldMissionariesList; } set { if (_fieldMissionariesList != value) { _fieldMissionariesList = value; RaisePropertyChanged("FieldMissionariesList"); } } }
        private string _fieldMissionariesList = "";
        /// <summary>
        /// A non-notifying companion of FieldMissionariesList, aligned line for line with it.
        /// </summary>
        public string FieldMissionariesHoursList { get; set; } = "";
        public string FieldMissionariesBSList { get; set; } = "";
        public int FieldMissionariesCount { get { return _fieldMissionariesCount; } set { if (_fieldMissionariesCount != value) { _fieldMissionariesCount = value; RaisePropertyChanged("FieldMissionariesCount"); } } }
        private int _fieldMissionariesCount;
        public float FieldMissionariesHours { get { return _fieldMissionariesHours; } set { if (_fieldMissionariesHours != value) { _fieldMissionariesHours = value; RaisePropertyChanged("FieldMissionariesHours"); } } }
        private float _fieldMissionariesHours;
        public int FieldMissionariesBibleStudies { get { return _fieldMissionariesBibleStudies; } set { if (_fieldMissionariesBibleStudies != value) { _fieldMissionariesBibleStudies = value; RaisePropertyChanged("FieldMissionariesBibleStudies"); } } }
        private int _fieldMissionariesBibleStudies;
        /// <summary>
        /// Branch reporters have a name list and a Bible-study list but no hours list.
        /// ShowReportsToBranchExecute therefore blanks HoursList and zeroes HoursTotal.
        /// </summary>
        public string ReportsToBranchList { get { return _reportsToBranchList; } set { if (_reportsToBranchList != value) { _reportsToBranchList = value; RaisePropertyChanged("ReportsToBranchList"); } } }
        private string _reportsToBranchList = "";
        public string ReportsToBranchBSList { get; set; } = "";
        public int ReportsToBranchCount { get { return _reportsToBranchCount; } set { if (_reportsToBranchCount != value) { _reportsToBranchCount = value; RaisePropertyChanged("ReportsToBranchCount"); } } }
        private int _reportsToBranchCount;
        public int ReportsToBranchBibleStudies { get { return _reportsToBranchBibleStudies; } set { if (_reportsToBranchBibleStudies != value) { _reportsToBranchBibleStudies = value; RaisePropertyChanged("ReportsToBranchBibleStudies"); } } }
        private int _reportsToBranchBibleStudies;
        /// <summary>
        /// For a submitted report this returns the stored total; otherwise it sums the six category
        /// counts. ActivePublishersCount is not part of the sum. Example: 40 publishers, 3
        /// auxiliary, 5 regular and 0 of the others give 48.
        /// </summary>
        public int TotalCount { get { return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted ? SelectedCongregationFieldServiceReport.TotalCount : PublishersCount + AuxiliaryPioneersCount + RegularPioneersCount + SpecialPioneersCount + FieldMissionariesCount + ReportsToBranchCount; } }
        /// <summary>
        /// Same pattern as TotalCount, applied to the six Bible-study sums.
        /// </summary>
        public int TotalBibleStudies { get { return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted ? SelectedCongregationFieldServiceReport.TotalBibleStudies : PublishersBibleStudies + AuxiliaryPioneersBibleStudies + RegularPioneersBibleStudies + SpecialPioneersBibleStudies + FieldMissionariesBibleStudies + ReportsToBranchBibleStudies; } }
        /// <summary>
        /// Counted independently of the six categories by SetActiveCountList, from a six-month
        /// window rather than a single month.
        /// </summary>
        public int ActivePublishersCount { get { return _activePublishersCount; } set { if (_activePublishersCount != value) { _activePublishersCount = value; RaisePropertyChanged("ActivePublishersCount"); } } }
        private int _activePublishersCount;
        /// <summary>
        /// For an unsubmitted report, each attendance record with the same Date is rounded to a
        /// whole number and the results are summed. Example: 45.4 and 30.6 give 45 + 31 = 76. It is
        /// 0 with no selection.
        /// </summary>
        public int AverageWeekendMeetingAttendance { get { return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted ? SelectedCongregationFieldServiceReport.AverageWeekendMeetingAttendance : SelectedCongregationFieldServiceReport != null ? JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date == SelectedCongregationFieldServiceReport.Date.Date).Sum(x => (int)Math.Round((double)x.AverageWeekendCombined)) : 0; } }
        /// <summary>
        /// This and the next three counts exist only for submitted reports. They are null
        /// otherwise, and the Show list executes turn null into 0.
        /// </summary>
        public int? IrregularPublishersCount { get { return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted ? (int?)SelectedCongregationFieldServiceReport.IrregularPublishersCount : null; } }
        public int? InactivePublishersCount { get { return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted ? (int?)SelectedCongregationFieldServiceReport.InactivePublishersCount : null; } }
        public int? NewInactivePublishersCount { get { return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted ? (int?)SelectedCongregationFieldServiceReport.NewInactivePublishersCount : null; } }
        public int? ReactivatedPublishersCount { get { return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted ? (int?)SelectedCongregationFieldServiceReport.ReactivatedPublishersCount : null; } }
        /// <summary>
        /// A newline-separated list of the people counted in ActivePublishersCount, in
        /// PersonsListHere order rather than sorted by name.
        /// </summary>
        public string ActiveList { get { return _activeList; } set { if (_activeList != value) { _activeList = value; RaisePropertyChanged("ActiveList"); } } }
        private string _activeList = "";
        public string IrregularList { get { return _irregularList; } set { if (_irregularList != value) { _irregularList = value; RaisePropertyChanged("IrregularList"); } } }
        private string _irregularList = "";
        public string InactiveList { get { return _inactiveList; } set { if (_inactiveList != value) { _inactiveList = value; RaisePropertyChanged("InactiveList"); } } }
        private string _inactiveList = "";
        public string NewInactiveList { get { return _newInactiveList; } set { if (_newInactiveList != value) { _newInactiveList = value; RaisePropertyChanged("NewInactiveList"); } } }
        private string _newInactiveList = "";
        public string ReactivatedList { get { return _reactivatedList; } set { if (_reactivatedList != value) { _reactivatedList = value; RaisePropertyChanged("ReactivatedList"); } } }
        private string _reactivatedList = "";
        /// <summary>
        /// Built in SubmitFieldServiceReportExecute as a sectioned summary of the planned status
        /// changes. It is rebuilt from empty on each submit attempt while the confirmation dialog
        /// has this object as its DataContext.
        /// </summary>
        public string PublishersStatusUpdatedList { get; set; } = "";


        //Window Parameters
        public string ListName { get; set; } = "";
        /// <summary>
        /// These window properties are shared by every detail dialog and raise no notifications.
        /// Each Show execute fills all of them before constructing the view, so the view reads one
        /// consistent category.
        /// </summary>
        public string PersonsList { get; set; } = "";
        public string HoursList { get; set; } = "";
        public string BSList { get; set; } = "";
        /// <summary>
        /// Stored as float so the same field can receive both int counts and float hour totals
        /// through implicit conversion.
        /// </summary>
        public float CountTotal { get; set; }
        public float HoursTotal { get; set; }
        public float BSTotal { get; set; }
        #endregion


        //Set All Data
        #region Set All Data
        public void SetAllData()
        {
            // The eight steps work on separate properties, so their relative order does not
            // matter. All of them must finish before RefreshFieldServiceReportValues, because
            // TotalCount and TotalBibleStudies read the counts these steps set.
            SetPublisherData();
            SetAuxiliaryPioneerData();
            SetRegularPioneerData();
            SetSpecialPioneerData();
            SetFieldMissionarieData();
            SetReportsToBranchData();
            SetActiveCountList();
            SetIrregularInactiveLists();

            // The computed getters have no setters of their own, so without this call the bound
            // totals, month name and submitted texts would keep their old values.
            RefreshFieldServiceReportValues();
        }
        /// <summary>
        /// Fills the publisher category: people who are not pioneers, auxiliary pioneers, or
        /// regular pioneers whose pioneer start date is after the report month, restricted to
        /// reports not flagged AP that show ministry.
        /// </summary>
        private void SetPublisherData()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {

                if (SelectedCongregationFieldServiceReport.Submitted)
                {
                    // A submitted report is a frozen snapshot, so the stored strings and numbers
                    // are used as they are, without looking at the current publisher reports.
                    PublishersList = SelectedCongregationFieldServiceReport.PublishersList;
                    PublishersBSList = SelectedCongregationFieldServiceReport.PublishersBSList;
                    PublishersCount = SelectedCongregationFieldServiceReport.PublishersCount;
                    PublishersBibleStudies = SelectedCongregationFieldServiceReport.PublishersBibleStudies;
                }
                else
                {
                    // Local tallies are written to the notifying properties once at the end, so
                    // PublishersCount raises one change instead of one per person.
                    int count = 0;
                    int BibleStudies = 0;

                    // The parentheses hold a conditional expression. A regular pioneer counts here
                    // only when DateOfRP has a value and falls on a later day than the report
                    // Date. A regular pioneer without DateOfRP yields false and is left to
                    // SetRegularPioneerData.
                    IEnumerable<Person> activePersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.PioneerStatus == PioneerStatusTypes.No ||
                                                                                                                x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer ||
                                                                                                                (x.PioneerStatus == PioneerStatusTypes.RegularPioneer && x.DateOfRP.HasValue ? x.DateOfRP.Value.Date > SelectedCongregationFieldServiceReport.Date.Date : false));
                    List<Person> people = new List<Person>();

                    // Both lists are cleared before appending, otherwise a second call for the
                    // same month would duplicate every name.
                    PublishersList = "";
                    PublishersBSList = "";
                    // Joins every publisher report, of any month, to its person and sorts by
                    // FullNameReverse or FirstName according to DisplayLastNameFirstName. The
                    // month filter is applied inside the loop so that late reports from other
                    // months can still be admitted.
                    foreach (PublisherReport publisherReport in JWSchedulerDataObject.PublisherReports.Join(activePersons,
                                                                                                            publisherReport => publisherReport.PersonID,
                                                                                                            person => person.PersonID,
                                                                                                            (publisherReport, person) => new { publisherReport, person })
                                                                                                            .OrderBy(a => (JWSchedulerDataObject.Settings.DisplayLastNameFirstName ? a.person.FullNameReverse : a.person.FirstName))
                                                                                                            .Select(a => a.publisherReport))
                    {
                        // activePersons is a deferred query, so this lookup re-runs the
                        // pioneer-status filter over PersonsListReportHere for every report in the
                        // loop.
                        Person person = activePersons.FirstOrDefault(x => x.PersonID == publisherReport.PersonID);
                        if (person != null)
                        {
                            // Decides whether a report from another month is pulled into this
                            // month as a late report; see AddLate for the month rules.
                            bool add = AddLate(publisherReport, SelectedCongregationFieldServiceReport);

                            // The AP flag on the individual report, not the person's status,
                            // separates publishers from auxiliary pioneers. The same person can
                            // land in either category depending on that month's report.
                            if (!publisherReport.AP && (publisherReport.SharedInMinistry || publisherReport.Hours > 0))
                            {
                                // Admits the report if it is for this exact date or if AddLate
                                // accepted it. A person with both an on-time and an accepted late
                                // report is therefore listed twice.
                                if (publisherReport.Date.Date == SelectedCongregationFieldServiceReport.Date.Date || add)
                                {
                                    if (JWSchedulerDataObject.Settings.DisplayLastNameFirstName)
                                        PublishersList += person.FullNameReverseComma;
                                    else
                                        PublishersList += person.FullName;

                                    // Late entries get the localised Late word in parentheses
                                    // before the newline. That suffix stays part of the name line
                                    // in the stored and copied lists.
                                    if (add)
                                        PublishersList += " (" + JWSchedulerDataObject.ProgramUI.Late + ")" + Environment.NewLine;
                                    else
                                        PublishersList += Environment.NewLine;

                                    // A missing Bible-study value is written and summed as 0,
                                    // keeping this list the same length as PublishersList.
                                    PublishersBSList += publisherReport.BibleStudies.GetValueOrDefault().ToString() + Environment.NewLine;

                                    people.Add(person);

                                    count++;
                                    BibleStudies += publisherReport.BibleStudies.GetValueOrDefault();
                                }
                            }
                        }
                    }

                    // Only the two notifying totals are set here; the lists were already appended
                    // in place, raising a notification on each append for PublishersList.
                    PublishersCount = count;
                    PublishersBibleStudies = BibleStudies;
                }
            }
        }
        /// <summary>
        /// Same selection and ordering as SetPublisherData, but it keeps only reports flagged AP
        /// and also records hours per person.
        /// </summary>
        private void SetAuxiliaryPioneerData()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                if (SelectedCongregationFieldServiceReport.Submitted)
                {
                    AuxiliaryPioneersList = SelectedCongregationFieldServiceReport.AuxiliaryPioneersList;
                    AuxiliaryPioneersHoursList = SelectedCongregationFieldServiceReport.AuxiliaryPioneersHoursList;
                    AuxiliaryPioneersBSList = SelectedCongregationFieldServiceReport.AuxiliaryPioneersBSList;
                    AuxiliaryPioneersCount = SelectedCongregationFieldServiceReport.AuxiliaryPioneersCount;
                    AuxiliaryPioneersHours = SelectedCongregationFieldServiceReport.AuxiliaryPioneersHours;
                    AuxiliaryPioneersBibleStudies = SelectedCongregationFieldServiceReport.AuxiliaryPioneersBibleStudies;
                }
                else
                {
                    // The chained assignment clears all three parallel lists together so their
                    // lines stay aligned from the first entry.
                    AuxiliaryPioneersHoursList = AuxiliaryPioneersBSList = AuxiliaryPioneersList = "";

                    int count = 0;
                    int BibleStudies = 0;
                    float hours = 0f;

                    // Uses the same person filter as the publisher category; the AP test at the
                    // report level splits the two categories.
                    IEnumerable<Person> activePersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.PioneerStatus == PioneerStatusTypes.No ||
                                                                                                                x.PioneerStatus == PioneerStatusTypes.AuxiliaryPioneer ||
                                                                                                                (x.PioneerStatus == PioneerStatusTypes.RegularPioneer && x.DateOfRP.HasValue ? x.DateOfRP.Value.Date > SelectedCongregationFieldServiceReport.Date.Date : false));

                    List<Person> people = new List<Person>();
                    foreach (PublisherReport auxiliaryPioneerReport in JWSchedulerDataObject.PublisherReports.Join(activePersons,
                                                                                                            publisherReport => publisherReport.PersonID,
                                                                                                            person => person.PersonID,
                                                                                                            (publisherReport, person) => new { publisherReport, person })
                                                                                                            .OrderBy(a => (JWSchedulerDataObject.Settings.DisplayLastNameFirstName ? a.person.FullNameReverse : a.person.FirstName))
                                                                                                            .Select(a => a.publisherReport))
                    {
                        Person person = activePersons.FirstOrDefault(x => x.PersonID == auxiliaryPioneerReport.PersonID);
                        if (person != null)
                        {
                            bool add = AddLate(auxiliaryPioneerReport, SelectedCongregationFieldServiceReport);


                            // Requires the AP flag plus either the SharedInMinistry flag or hours
                            // above zero, so an auxiliary report with 0 hours still counts if
                            // ministry was ticked.
                            if (auxiliaryPioneerReport.AP && (auxiliaryPioneerReport.SharedInMinistry || auxiliaryPioneerReport.Hours > 0))
                            {
                                if (auxiliaryPioneerReport.Date.Date == SelectedCongregationFieldServiceReport.Date.Date || add)
                                {
                                    if (JWSchedulerDataObject.Settings.DisplayLastNameFirstName)
                                        AuxiliaryPioneersList += person.FullNameReverseComma;
                                    else
                                        AuxiliaryPioneersList += person.FullName;

                                    if (add)
                                        AuxiliaryPioneersList += " (" + JWSchedulerDataObject.ProgramUI.Late + ")" + Environment.NewLine;
                                    else
                                        AuxiliaryPioneersList += Environment.NewLine;

                                    // Missing hours are written as 0. The text uses the current
                                    // culture's float formatting, which the copy command later
                                    // splits only on line breaks.
                                    AuxiliaryPioneersHoursList += auxiliaryPioneerReport.Hours.GetValueOrDefault().ToString() + Environment.NewLine;
                                    AuxiliaryPioneersBSList += auxiliaryPioneerReport.BibleStudies.GetValueOrDefault().ToString() + Environment.NewLine;

                                    people.Add(person);

                                    count++;
                                    hours += auxiliaryPioneerReport.Hours.GetValueOrDefault();
                                    BibleStudies += auxiliaryPioneerReport.BibleStudies.GetValueOrDefault();
                                }
                            }
                        }
                    }

                    AuxiliaryPioneersCount = count;
                    // Rounds the float sum to one decimal. Example: 10.5 + 7.25 = 17.75 becomes
                    // 17.8.
                    AuxiliaryPioneersHours = (float)Math.Round(hours, 1);
                    AuxiliaryPioneersBibleStudies = BibleStudies;
                }
            }
        }
        /// <summary>
        /// Fills the regular pioneer category from persons currently marked RegularPioneer. Any
        /// report showing ministry is included, regardless of its AP flag.
        /// </summary>
        private void SetRegularPioneerData()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                if (SelectedCongregationFieldServiceReport.Submitted)
                {
                    RegularPioneersList = SelectedCongregationFieldServiceReport.RegularPioneersList;
                    RegularPioneersHoursList = SelectedCongregationFieldServiceReport.RegularPioneersHoursList;
                    RegularPioneersBSList = SelectedCongregationFieldServiceReport.RegularPioneersBSList;
                    RegularPioneersCount = SelectedCongregationFieldServiceReport.RegularPioneersCount;
                    RegularPioneersHours = SelectedCongregationFieldServiceReport.RegularPioneersHours;
                    RegularPioneersBibleStudies = SelectedCongregationFieldServiceReport.RegularPioneersBibleStudies;
                }
                else
                {
                    RegularPioneersHoursList = RegularPioneersBSList = RegularPioneersList = "";

                    int count = 0;
                    int BibleStudies = 0;
                    float hours = 0f;

                    // A regular pioneer belongs here when DateOfRP is missing or on or before the
                    // report date. This complements the publisher filter, which takes those whose
                    // DateOfRP is after the report date.
                    IEnumerable<Person> activePersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.PioneerStatus == PioneerStatusTypes.RegularPioneer && (x.DateOfRP.HasValue ? x.DateOfRP.Value.Date <= SelectedCongregationFieldServiceReport.Date.Date : true));

                    List<Person> people = new List<Person>();
                    foreach (PublisherReport regularPioneerReport in JWSchedulerDataObject.PublisherReports.Join(activePersons,
                                                                                                            publisherReport => publisherReport.PersonID,
                                                                                                            person => person.PersonID,
                                                                                                            (publisherReport, person) => new { publisherReport, person })
                                                                                                            .OrderBy(a => (JWSchedulerDataObject.Settings.DisplayLastNameFirstName ? a.person.FullNameReverse : a.person.FirstName))
                                                                                                            .Select(a => a.publisherReport))
                    {
                        Person person = activePersons.FirstOrDefault(x => x.PersonID == regularPioneerReport.PersonID);
                        if (person != null)
                        {
                            bool add = AddLate(regularPioneerReport, SelectedCongregationFieldServiceReport);

                            // There is no AP test here, unlike the publisher and auxiliary loops;
                            // only SharedInMinistry or positive hours decide inclusion.
                            if (regularPioneerReport.SharedInMinistry || regularPioneerReport.Hours > 0)
                            {
                                if (regularPioneerReport.Date.Date == SelectedCongregationFieldServiceReport.Date.Date || add)
                                {
                                    if (JWSchedulerDataObject.Settings.DisplayLastNameFirstName)
                                        RegularPioneersList += person.FullNameReverseComma;
                                    else
                                        RegularPioneersList += person.FullName;

                                    if (add)
                                        RegularPioneersList += " (" + JWSchedulerDataObject.ProgramUI.Late + ")" + Environment.NewLine;
                                    else
                                        RegularPioneersList += Environment.NewLine;

                                    RegularPioneersHoursList += regularPioneerReport.Hours.GetValueOrDefault().ToString() + Environment.NewLine;
                                    RegularPioneersBSList += regularPioneerReport.BibleStudies.GetValueOrDefault().ToString() + Environment.NewLine;

                                    people.Add(person);

                                    count++;
                                    hours += regularPioneerReport.Hours.GetValueOrDefault();
                                    BibleStudies += regularPioneerReport.BibleStudies.GetValueOrDefault();
                                }
                            }
                        }
                    }

                    RegularPioneersCount = count;
                    RegularPioneersHours = (float)Math.Round(hours, 1);
                    RegularPioneersBibleStudies = BibleStudies;
                }
            }
        }
        /// <summary>
        /// Special pioneers are selected by status alone, with no start-date cut-off, so a person's
        /// current status decides their category for every month shown.
        /// </summary>
        private void SetSpecialPioneerData()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                if (SelectedCongregationFieldServiceReport.Submitted)
                {
                    SpecialPioneersList = SelectedCongregationFieldServiceReport.SpecialPioneersList;
                    SpecialPioneersHoursList = SelectedCongregationFieldServiceReport.SpecialPioneersHoursList;
                    SpecialPioneersBSList = SelectedCongregationFieldServiceReport.SpecialPioneersBSList;
                    SpecialPioneersCount = SelectedCongregationFieldServiceReport.SpecialPioneersCount;
                    SpecialPioneersHours = SelectedCongregationFieldServiceReport.SpecialPioneersHours;
                    SpecialPioneersBibleStudies = SelectedCongregationFieldServiceReport.SpecialPioneersBibleStudies;
                }
                else
                {
                    SpecialPioneersHoursList = SpecialPioneersBSList = SpecialPioneersList = "";

                    int count = 0;
                    int BibleStudies = 0;
                    float hours = 0f;

                    // Filters by PioneerStatus only; the report-level rules below are the same as
                    // for regular pioneers.
                    IEnumerable<Person> activePersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.PioneerStatus == PioneerStatusTypes.SpecialPioneer);

                    List<Person> people = new List<Person>();
                    foreach (PublisherReport specialPioneerReport in JWSchedulerDataObject.PublisherReports.Join(activePersons,
                                                                                                            publisherReport => publisherReport.PersonID,
                                                                                                            person => person.PersonID,
                                                                                                            (publisherReport, person) => new { publisherReport, person })
                                                                                                            .OrderBy(a => (JWSchedulerDataObject.Settings.DisplayLastNameFirstName ? a.person.FullNameReverse : a.person.FirstName))
                                                                                                            .Select(a => a.publisherReport))
                    {
                        Person person = activePersons.FirstOrDefault(x => x.PersonID == specialPioneerReport.PersonID);
                        if (person != null)
                        {
                            bool add = AddLate(specialPioneerReport, SelectedCongregationFieldServiceReport);

                            if (specialPioneerReport.SharedInMinistry || specialPioneerReport.Hours > 0)
                            {
                                if (specialPioneerReport.Date.Date == SelectedCongregationFieldServiceReport.Date.Date || add)
                                {
                                    if (JWSchedulerDataObject.Settings.DisplayLastNameFirstName)
                                        SpecialPioneersList += person.FullNameReverseComma;
                                    else
                                        SpecialPioneersList += person.FullName;

                                    if (add)
                                        SpecialPioneersList += " (" + JWSchedulerDataObject.ProgramUI.Late + ")" + Environment.NewLine;
                                    else
                                        SpecialPioneersList += Environment.NewLine;

                                    SpecialPioneersHoursList += specialPioneerReport.Hours.GetValueOrDefault().ToString() + Environment.NewLine;
                                    SpecialPioneersBSList += specialPioneerReport.BibleStudies.GetValueOrDefault().ToString() + Environment.NewLine;

                                    people.Add(person);

                                    count++;
                                    hours += specialPioneerReport.Hours.GetValueOrDefault();
                                    BibleStudies += specialPioneerReport.BibleStudies.GetValueOrDefault();
                                }
                            }
                        }
                    }

                    SpecialPioneersCount = count;
                    SpecialPioneersHours = (float)Math.Round(hours, 1);
                    SpecialPioneersBibleStudies = BibleStudies;
                }
            }
        }
        /// <summary>
        /// Field missionaries follow the same pattern as special pioneers: current status only, any
        /// report with ministry, hours rounded to one decimal.
        /// </summary>
        private void SetFieldMissionarieData()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                if (SelectedCongregationFieldServiceReport.Submitted)
                {
                    FieldMissionariesList = SelectedCongregationFieldServiceReport.FieldMissionariesList;
                    FieldMissionariesHoursList = SelectedCongregationFieldServiceReport.FieldMissionariesHoursList;
                    FieldMissionariesBSList = SelectedCongregationFieldServiceReport.FieldMissionariesBSList;
                    FieldMissionariesCount = SelectedCongregationFieldServiceReport.FieldMissionariesCount;
                    FieldMissionariesHours = SelectedCongregationFieldServiceReport.FieldMissionariesHours;
                    FieldMissionariesBibleStudies = SelectedCongregationFieldServiceReport.FieldMissionariesBibleStudies;
                }
                else
                {
                    FieldMissionariesHoursList = FieldMissionariesBSList = FieldMissionariesList = "";

                    int count = 0;
                    int BibleStudies = 0;
                    float hours = 0f;

                    // Like the special pioneer filter, this ignores dates, so past months are
                    // grouped by the person's present status.
                    IEnumerable<Person> activePersons = JWSchedulerDataObject.PersonsListReportHere.Where(x => x.PioneerStatus == PioneerStatusTypes.FieldMissionary);

                    List<Person> people = new List<Person>();
                    foreach (PublisherReport fieldMissionaryReport in JWSchedulerDataObject.PublisherReports.Join(activePersons,
                                                                                                            publisherReport => publisherReport.PersonID,
                                                                                                            person => person.PersonID,
                                                                                                            (publisherReport, person) => new { publisherReport, person })
                                                                                                            .OrderBy(a => (JWSchedulerDataObject.Settings.DisplayLastNameFirstName ? a.person.FullNameReverse : a.person.FirstName))
                                                                                                            .Select(a => a.publisherReport))
                    {
                        Person person = activePersons.FirstOrDefault(x => x.PersonID == fieldMissionaryReport.PersonID);
                        if (person != null)
                        {
                            bool add = AddLate(fieldMissionaryReport, SelectedCongregationFieldServiceReport);
                            if (fieldMissionaryReport.SharedInMinistry || fieldMissionaryReport.Hours > 0)
                            {
                                if (fieldMissionaryReport.Date.Date == SelectedCongregationFieldServiceReport.Date.Date || add)
                                {
                                    if (JWSchedulerDataObject.Settings.DisplayLastNameFirstName)
                                        FieldMissionariesList += person.FullNameReverseComma;
                                    else
                                        FieldMissionariesList += person.FullName;

                                    if (add)
                                        FieldMissionariesList += " (" + JWSchedulerDataObject.ProgramUI.Late + ")" + Environment.NewLine;
                                    else
                                        FieldMissionariesList += Environment.NewLine;

                                    FieldMissionariesHoursList += fieldMissionaryReport.Hours.GetValueOrDefault().ToString() + Environment.NewLine;
                                    FieldMissionariesBSList += fieldMissionaryReport.BibleStudies.GetValueOrDefault().ToString() + Environment.NewLine;

                                    people.Add(person);

                                    count++;
                                    hours += fieldMissionaryReport.Hours.GetValueOrDefault();
                                    BibleStudies += fieldMissionaryReport.BibleStudies.GetValueOrDefault();
                                }
                            }
                        }
                    }

                    FieldMissionariesCount = count;
                    FieldMissionariesHours = (float)Math.Round(hours, 1);
                    FieldMissionariesBibleStudies = BibleStudies;
                }
            }
        }

        /// <summary>
        /// Collects people from PersonsListHere flagged DoesNotReportHere, with Bible studies but
        /// no hours. The other five categories draw on PersonsListReportHere instead.
        /// </summary>
        private void SetReportsToBranchData()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                if (SelectedCongregationFieldServiceReport.Submitted)
                {
                    ReportsToBranchList = SelectedCongregationFieldServiceReport.ReportsToBranchList;
                    ReportsToBranchBSList = SelectedCongregationFieldServiceReport.ReportsToBranchBSList;
                    ReportsToBranchCount = SelectedCongregationFieldServiceReport.ReportsToBranchCount;
                    ReportsToBranchBibleStudies = SelectedCongregationFieldServiceReport.ReportsToBranchBibleStudies;
                }
                else
                {
                    ReportsToBranchList = ReportsToBranchBSList = "";

                    int count = 0;
                    int BibleStudies = 0;

                    // Pioneer status plays no part here; every person with DoesNotReportHere set
                    // is considered, whatever their status.
                    IEnumerable<Person> activePersons = JWSchedulerDataObject.PersonsListHere.Where(x => x.DoesNotReportHere == true);

                    List<Person> people = new List<Person>();
                    foreach (PublisherReport reportsToBranchReport in JWSchedulerDataObject.PublisherReports.Join(activePersons,
                                                                                                            publisherReport => publisherReport.PersonID,
                                                                                                            person => person.PersonID,
                                                                                                            (publisherReport, person) => new { publisherReport, person })
                                                                                                            .OrderBy(a => (JWSchedulerDataObject.Settings.DisplayLastNameFirstName ? a.person.FullNameReverse : a.person.FirstName))
                                                                                                            .Select(a => a.publisherReport))
                    {
                        Person person = activePersons.FirstOrDefault(x => x.PersonID == reportsToBranchReport.PersonID);
                        if (person != null)
                        {
                            bool add = AddLate(reportsToBranchReport, SelectedCongregationFieldServiceReport);

                            // Same ministry test as the pioneer categories, so a branch reporter
                            // with neither the ministry flag nor hours is left out of this month.
                            if (reportsToBranchReport.SharedInMinistry || reportsToBranchReport.Hours > 0)
                            {
                                if (reportsToBranchReport.Date.Date == SelectedCongregationFieldServiceReport.Date.Date || add)
                                {
                                    if (JWSchedulerDataObject.Settings.DisplayLastNameFirstName)
                                        ReportsToBranchList += person.FullNameReverseComma;
                                    else
                                        ReportsToBranchList += person.FullName;

                                    if (add)
                                        ReportsToBranchList += " (" + JWSchedulerDataObject.ProgramUI.Late + ")" + Environment.NewLine;
                                    else
                                        ReportsToBranchList += Environment.NewLine;

                                    ReportsToBranchBSList += reportsToBranchReport.BibleStudies.GetValueOrDefault().ToString() + Environment.NewLine;

                                    people.Add(person);

                                    count++;
                                    BibleStudies += reportsToBranchReport.BibleStudies.GetValueOrDefault();
                                }
                            }
                        }
                    }

                    ReportsToBranchCount = count;
                    ReportsToBranchBibleStudies = BibleStudies;
                }
            }
        }

        /// <summary>
        /// Counts a person as active when they hold a privilege, report here, and have a report
        /// showing ministry in the report month or any of the five months before it.
        /// </summary>
        private void SetActiveCountList()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                if (SelectedCongregationFieldServiceReport.Submitted)
                {
                    ActivePublishersCount = SelectedCongregationFieldServiceReport.ActivePublishersCount;
                    ActiveList = SelectedCongregationFieldServiceReport.ActiveList;
                }
                else
                {
                    // The six date comparisons form a window of months M-5 to M inclusive.
                    // Example: for a report in month 6 of a year, reports dated months 1 to 6
                    // qualify. Dates must match exactly at day level, so each monthly report's
                    // Date must line up with the congregation report's Date.
                    List<Person> activePersons = JWSchedulerDataObject.PersonsListHere.Where(x => x.Privilege != Privilege.No && !x.DoesNotReportHere && JWSchedulerDataObject.PublisherReportsList.Any(z => (z.PersonID == x.PersonID && ((z.Date.Date == SelectedCongregationFieldServiceReport.Date.Date && (z.SharedInMinistry == true || z.Hours > 0f)) ||
                                                                                                                                                                                                                  (z.Date.Date == SelectedCongregationFieldServiceReport.Date.AddMonths(-1).Date && (z.SharedInMinistry == true || z.Hours > 0f)) ||
                                                                                                                                                                                                                  (z.Date.Date == SelectedCongregationFieldServiceReport.Date.AddMonths(-2).Date && (z.SharedInMinistry == true || z.Hours > 0f)) ||
                                                                                                                                                                                                                  (z.Date.Date == SelectedCongregationFieldServiceReport.Date.AddMonths(-3).Date && (z.SharedInMinistry == true || z.Hours > 0f)) ||
                                                                                                                                                                                                                  (z.Date.Date == SelectedCongregationFieldServiceReport.Date.AddMonths(-4).Date && (z.SharedInMinistry == true || z.Hours > 0f)) ||
                                                                                                                                                                                                                  (z.Date.Date == SelectedCongregationFieldServiceReport.Date.AddMonths(-5).Date && (z.SharedInMinistry == true || z.Hours > 0f)))))).ToList();

                    // Materialised with ToList above, so this Count does not re-run the filter.
                    ActivePublishersCount = activePersons.Count();

                    string str = "";

                    // Names follow PersonsListHere order; unlike the category lists, nothing here
                    // sorts them.
                    foreach (Person person in activePersons)
                    {
                        if (JWSchedulerDataObject.Settings.DisplayLastNameFirstName)
                            str += person.FullNameReverseComma + Environment.NewLine;
                        else
                            str += person.FullName + Environment.NewLine;
                    }
                    ActiveList = str;
                }
            }
        }
        /// <summary>
        /// These four lists exist only after submission, because ChangeInactiveIrregularStatus
        /// builds them during ProcessSubmitFieldServiceReport. For an unsubmitted report the method
        /// does nothing and the lists keep their previous contents.
        /// </summary>
        private void SetIrregularInactiveLists()
        {
            if (SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted)
            {
                IrregularList = SelectedCongregationFieldServiceReport.IrregularList;
                InactiveList = SelectedCongregationFieldServiceReport.InactiveList;
                NewInactiveList = SelectedCongregationFieldServiceReport.NewInactivePublishersList;
                ReactivatedList = SelectedCongregationFieldServiceReport.ReactivatedPublishersList;
            }
        }

        /// <summary>
        /// Snapshots the live figures onto fsr and marks it submitted. The four status lists are
        /// optional; when any is null, person statuses and the new-inactive and reactivated counts
        /// are left unchanged. Call it while fsr.Submitted is still false, or SetAllData would read
        /// fsr's own stored fields back instead of computing them.
        /// </summary>
        public void ProcessSubmitFieldServiceReport(CongregationFieldServiceReport fsr, List<Person> reactivatedPersons = null, List<Person> newRegularPersons = null, List<Person> newIrregularPersons = null, List<Person> newInactivePersons = null)
        {
            // Selecting fsr lets every Set method and the attendance loop below work on fsr
            // through SelectedCongregationFieldServiceReport.
            SelectedCongregationFieldServiceReport = fsr;
            // Needed even when fsr was already selected, because the setter skips SetAllData for
            // an unchanged value; this guarantees the figures copied below are current.
            SetAllData();

            //Publishers
            fsr.PublishersList = PublishersList;
            fsr.PublishersBSList = PublishersBSList;
            fsr.PublishersCount = PublishersCount;
            fsr.PublishersBibleStudies = PublishersBibleStudies;

            //Auxiliary Pioneers
            fsr.AuxiliaryPioneersList = AuxiliaryPioneersList;
            fsr.AuxiliaryPioneersHoursList = AuxiliaryPioneersHoursList;
            fsr.AuxiliaryPioneersBSList = AuxiliaryPioneersBSList;
            fsr.AuxiliaryPioneersCount = AuxiliaryPioneersCount;
            fsr.AuxiliaryPioneersHours = AuxiliaryPioneersHours;
            fsr.AuxiliaryPioneersBibleStudies = AuxiliaryPioneersBibleStudies;

            //Regular Pioneers
            fsr.RegularPioneersList = RegularPioneersList;
            fsr.RegularPioneersHoursList = RegularPioneersHoursList;
            fsr.RegularPioneersBSList = RegularPioneersBSList;
            fsr.RegularPioneersCount = RegularPioneersCount;
            fsr.RegularPioneersHours = RegularPioneersHours;
            fsr.RegularPioneersBibleStudies = RegularPioneersBibleStudies;

            //Special Pioneers
            fsr.SpecialPioneersList = SpecialPioneersList;
            fsr.SpecialPioneersHoursList = SpecialPioneersHoursList;
            fsr.SpecialPioneersBSList = SpecialPioneersBSList;
            fsr.SpecialPioneersCount = SpecialPioneersCount;
            fsr.SpecialPioneersHours = SpecialPioneersHours;
            fsr.SpecialPioneersBibleStudies = SpecialPioneersBibleStudies;

            //Field Missionaries
            fsr.FieldMissionariesList = FieldMissionariesList;
            fsr.FieldMissionariesHoursList = FieldMissionariesHoursList;
            fsr.FieldMissionariesBSList = FieldMissionariesBSList;
            fsr.FieldMissionariesCount = FieldMissionariesCount;
            fsr.FieldMissionariesHours = FieldMissionariesHours;
            fsr.FieldMissionariesBibleStudies = FieldMissionariesBibleStudies;

            //Reports To Branch
            fsr.ReportsToBranchList = ReportsToBranchList;
            fsr.ReportsToBranchBSList = ReportsToBranchBSList;
            fsr.ReportsToBranchCount = ReportsToBranchCount;
            fsr.ReportsToBranchBibleStudies = ReportsToBranchBibleStudies;

            //Active
            fsr.ActivePublishersCount = ActivePublishersCount;
            fsr.ActiveList = ActiveList;

            // Privilege counts describe the congregation as it stands at submission, not as it
            // stood in the report month.
            fsr.UnbaptisedPublishersCount = JWSchedulerDataObject.PersonsListReportHere.Count(x => x.Privilege == Privilege.UBP);
            fsr.Elders = JWSchedulerDataObject.PersonsListHere.Count(x => x.Privilege == Privilege.E);
            fsr.MS = JWSchedulerDataObject.PersonsListHere.Count(x => x.Privilege == Privilege.MS);
            // Counts baptisms from the report Date up to, but not including, the same day one
            // month later. With a Date on the first of a month, that covers exactly that calendar
            // month.
            fsr.Baptised = JWSchedulerDataObject.PersonsListReportHere.Count(x => x.DateOfBaptism.HasValue && x.DateOfBaptism.Value.Date >= fsr.Date.Date && x.DateOfBaptism.Value.Date < fsr.Date.AddMonths(1).Date);
            // Uses the same one-month window as baptisms, and also requires the Removed flag to
            // still be set.
            fsr.Removed = JWSchedulerDataObject.PersonsListReportHere.Count(x => x.Removed == true && (x.DateOfRemoved.HasValue && x.DateOfRemoved.Value.Date >= fsr.Date.Date && x.DateOfRemoved.Value.Date < fsr.Date.AddMonths(1).Date));

            // Records the number of field service groups at submission time.
            fsr.FSGroups = JWSchedulerDataObject.FieldServiceGroupsList.Count();

            // All four lists must be supplied. Callers passing none, such as a plain
            // recalculation, skip the status changes and leave the irregular, inactive,
            // new-inactive and reactivated fields as they were.
            if (reactivatedPersons != null && newRegularPersons != null && newIrregularPersons != null && newInactivePersons != null)
            {
                //Set Irregular And Inactive
                ChangeInactiveIrregularStatus(reactivatedPersons, newRegularPersons, newIrregularPersons, newInactivePersons);
                fsr.IrregularList = IrregularList;
                fsr.InactiveList = InactiveList;

                fsr.NewInactivePublishersList = NewInactiveList;
                fsr.ReactivatedPublishersList = ReactivatedList;

                fsr.ReactivatedPublishersCount = reactivatedPersons.Count;
                fsr.NewInactivePublishersCount = newInactivePersons.Count;
            }

            // Counted after ChangeInactiveIrregularStatus so the stored totals include the flags
            // just changed. Both counts are computed even when no status lists were passed.
            fsr.InactivePublishersCount = JWSchedulerDataObject.PersonsListReportHere.Count(x => x.Active == false);
            fsr.IrregularPublishersCount = JWSchedulerDataObject.PersonsListReportHere.Count(x => x.Active == true && x.Regular == false);

            // Set only after all fields are copied. From here on the getters and Set methods read
            // the stored snapshot instead of recalculating.
            fsr.Submitted = true;

            // Uses the same rounding and summation as AverageWeekendMeetingAttendance, so the
            // stored value matches what was shown before submitting.
            int averageWeekendAttendance = 0;
            foreach (MeetingAttendanceRecord x in JWSchedulerDataObject.MeetingAttendanceRecords.Where(x => x.Date.Date == SelectedCongregationFieldServiceReport.Date.Date))
            {
                averageWeekendAttendance += (int)Math.Round((double)x.AverageWeekendCombined);
            }
            fsr.AverageWeekendMeetingAttendance = averageWeekendAttendance;

            // Every late report whose LateTickedDate is null or a real date gets
            // DateTime.MinValue. AddLate treats MinValue as already counted, so these reports stop
            // being pulled into later months. ToList materialises the matches before they are
            // modified.
            foreach (PublisherReport publisherReport in JWSchedulerDataObject.PublisherReportsList.Where(x => x.Late == true && (x.LateTickedDate == null || x.LateTickedDate != DateTime.MinValue)).ToList())
            {
                publisherReport.LateTickedDate = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Calls ClearValues on the report and drops the Submitted flag, then recomputes so the
        /// screen shows live figures again. SetAllData runs even when fsr is null.
        /// </summary>
        public void ProcessUnsubmitFieldServiceReport(CongregationFieldServiceReport fsr)
        {
            if (fsr != null)
            {
                // Must come before Submitted is set to false and before SetAllData, so no stale
                // stored figures remain on the report.
                fsr.ClearValues();

                fsr.Submitted = false;
            }

            SetAllData();
        }

        (List<Person>, List<Person>, List<Person>, List<Person>) GetNewActiveIrregularInactivePersons(DateTime date)
        {
            // Classifies each person in PersonsListReportHere from their reports in months M-5 to
            // M, without changing any flag except Regular for some reinstated people. It returns
            // four lists in the order reactivated, new regular, new irregular, new inactive, which
            // is the order the caller deconstructs.
            List<Person> newRegularPersons = new List<Person>();
            List<Person> newIrregularPersons = new List<Person>();
            List<Person> newInactivePersons = new List<Person>();
            List<Person> reactivatedPersons = new List<Person>();

            foreach (Person person in JWSchedulerDataObject.PersonsListReportHere)
            {
                // stillPreaching is three-valued: true once any report shows ministry or predates
                // the first month; null when some report falls in a month that is neither
                // submitted nor the current one; false only when every report was counted and none
                // showed ministry, or there were no reports.
                bool monthWithoutMinistry = false;
                bool? stillPreaching = false;
                bool firstMonth = false;
                bool reactivated = false;

                // Compares full DateTime values, not just days, across the five months before date
                // and date itself.
                foreach (PublisherReport publisherReport in JWSchedulerDataObject.PublisherReportsList.Where(x => x.PersonID == person.PersonID && x.Date >= date.AddMonths(-5) && x.Date <= date))
                {
                    // Finds the congregation report for the same day. Without one, the personal
                    // report is treated as not yet counted.
                    CongregationFieldServiceReport congregationFieldServiceReport = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == publisherReport.Date.Date);

                    // Only months already submitted, plus the month being submitted now, count
                    // towards status decisions.
                    bool counted = congregationFieldServiceReport != null && (congregationFieldServiceReport.Date.Date == date.Date || congregationFieldServiceReport.Submitted);

                    // An uncounted month makes the outcome uncertain (null) unless preaching was
                    // already seen; true is never downgraded.
                    if (!counted && stillPreaching != true)
                        stillPreaching = null;

                    // A report dated before the start of the person's first month is treated as
                    // preaching. Example: a first month of M and a report in M-1 sets
                    // stillPreaching to true even without hours.
                    if ((person.DateOfFirstMonth.HasValue && new DateTime(person.DateOfFirstMonth.Value.Year, person.DateOfFirstMonth.Value.Month, 1).Date > publisherReport.Date.Date) ||
                        publisherReport.SharedInMinistry || publisherReport.Hours > 0)
                    {
                        stillPreaching = true;
                    }

                    // The three checks below apply only to counted months and stop at the first
                    // that matches, so a month before the first month never counts as a month
                    // without ministry.
                    if (counted)
                    {
                        // Marks a counted month that lies before the first day of the person's
                        // first month.
                        if (person.DateOfFirstMonth.HasValue && new DateTime(person.DateOfFirstMonth.Value.Year, person.DateOfFirstMonth.Value.Month, 1).Date > congregationFieldServiceReport.Date.Date)
                        {
                            firstMonth = true;
                        }
                        else if (person.DateReinstated.HasValue && new DateTime(person.DateReinstated.Value.Year, person.DateReinstated.Value.Month, 1).Date > congregationFieldServiceReport.Date.Date)
                        {
                            // Marks a counted month before the month of reinstatement. Those
                            // months are excused rather than treated as missed.
                            reactivated = true;
                        }
                        else if (!publisherReport.SharedInMinistry && (!publisherReport.Hours.HasValue || publisherReport.Hours.Value <= 0))
                        {
                            // Missing hours count as zero, so a counted report with no ministry
                            // flag and no positive hours marks a missed month.
                            monthWithoutMinistry = true;
                        }
                    }
                }

                // For active people the order matters: inactive is checked first, then regular to
                // irregular, then irregular to regular. Example: an active regular publisher with
                // month M-2 counted without ministry and month M with ministry becomes newly
                // irregular.
                if (person.Active)
                {
                    // Only an exact false triggers inactivity, so an uncertain (null) result keeps
                    // an active person active. An active person with no reports in the window also
                    // ends up here.
                    if (stillPreaching == false)
                    {
                        newInactivePersons.Add(person);
                    }
                    else if (person.Regular && monthWithoutMinistry)
                    {
                        newIrregularPersons.Add(person);
                    }
                    else if (!person.Regular && !monthWithoutMinistry)
                    {
                        newRegularPersons.Add(person);
                    }
                }
                else if (stillPreaching == true)
                {
                    // People not yet active return as new regular publishers when their window
                    // includes a month before their first month.
                    if (firstMonth)
                    {
                        newRegularPersons.Add(person);
                    }
                    else if (reactivated)
                    {
                        // A reinstated person is marked regular here, during classification, in
                        // addition to joining the reactivated list.
                        person.Regular = true;
                        reactivatedPersons.Add(person);
                    }
                    else
                    {
                        reactivatedPersons.Add(person);
                    }
                }
            }
            // Callers depend on this tuple order, which differs from the order the lists are
            // declared above.
            return (reactivatedPersons, newRegularPersons, newIrregularPersons, newInactivePersons);
        }
        /// <summary>
        /// Returns true when a late report should be listed under the given month. A LateTickedDate
        /// of MinValue, the marker written on submission, or no date at all means it is never
        /// added.
        /// </summary>
        bool AddLate(PublisherReport publisherReport, CongregationFieldServiceReport congregationFieldServiceReport)
        {
            if (publisherReport.Late)
            {
                if (publisherReport.LateTickedDate.HasValue && publisherReport.LateTickedDate.Value != DateTime.MinValue)
                {
                    // With LateTickedDate in month M, the report for M includes it only once the
                    // report for M-1 is submitted; the branch below makes the report for M-1
                    // include it regardless.
                    if (publisherReport.LateTickedDate.Value.Year == congregationFieldServiceReport.Date.Year && publisherReport.LateTickedDate.Value.Month == congregationFieldServiceReport.Date.Month)
                    {
                        // Looks up the congregation report exactly one month earlier by day-level
                        // date, so it relies on consecutive reports sharing the same day of the
                        // month.
                        CongregationFieldServiceReport pubList = JWSchedulerDataObject.CongregationFieldServiceReports.FirstOrDefault(x => x.Date.Date == congregationFieldServiceReport.Date.Date.AddMonths(-1));

                        if (pubList != null)
                        {
                            if (pubList.Submitted)
                            {
                                return true;
                            }
                        }
                    }
                    else if (publisherReport.LateTickedDate.Value.AddMonths(-1).Year == congregationFieldServiceReport.Date.Year && publisherReport.LateTickedDate.Value.AddMonths(-1).Month == congregationFieldServiceReport.Date.Month)
                    {
                        // Handles the month just before the one in which the report was marked
                        // late. That month lists it directly, with no check on submission.
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Applies the classification to the Person objects and rebuilds the four status text
        /// lists. The inactive and irregular lists are built last, so they reflect the flags as
        /// just changed across all of PersonsListReportHere.
        /// </summary>
        void ChangeInactiveIrregularStatus(List<Person> reactivatedPersons, List<Person> newRegularPersons, List<Person> newIrregularPersons, List<Person> newInactivePersons)
        {

            // All four lists restart empty so the texts stored on the report describe only this
            // submission.
            NewInactiveList = ReactivatedList = InactiveList = IrregularList = "";
            foreach (Person person in reactivatedPersons)
            {
                // Reactivated people become active, but their Regular flag is left as
                // classification set it.
                person.Active = true;

                ReactivatedList += person.DisplayName + Environment.NewLine;
            }
            foreach (Person person in newRegularPersons)
            {
                // New regular people get both flags set, but their names do not go into any of the
                // text lists.
                person.Active = true;
                person.Regular = true;

            }
            foreach (Person person in newIrregularPersons)
            {
                // Irregular people keep Active unchanged; only Regular is cleared.
                person.Regular = false;
            }
            foreach (Person person in newInactivePersons)
            {
                person.Active = false;

                NewInactiveList += person.DisplayName + Environment.NewLine;
            }
            // Lists every inactive person, not only those made inactive in this submission.
            foreach (Person person in JWSchedulerDataObject.PersonsListReportHere.Where(x => x.Active == false))
            {
                InactiveList += person.DisplayName + Environment.NewLine;
            }
            // Active but not regular is the rule for irregular, matching IrregularPublishersCount
            // computed in ProcessSubmitFieldServiceReport.
            foreach (Person person in JWSchedulerDataObject.PersonsListReportHere.Where(x => x.Active == true && x.Regular == false))
            {
                IrregularList += person.DisplayName + Environment.NewLine;
            }
        }

        /// <summary>
        /// Raises change notifications for every setter-less property whose value depends on the
        /// selection or on the category counts. Any new computed property must be added here to
        /// reach the screen.
        /// </summary>
        void RefreshFieldServiceReportValues()
        {
            RaisePropertyChanged("SelectedMonthName");
            RaisePropertyChanged("SubmittedButtonText");
            RaisePropertyChanged("SubmittedMessage");
            RaisePropertyChanged("SubmittedMessageColour");
            RaisePropertyChanged("TotalCount");
            RaisePropertyChanged("TotalBibleStudies");
            RaisePropertyChanged("IrregularPublishersCount");
            RaisePropertyChanged("InactivePublishersCount");
            RaisePropertyChanged("NewInactivePublishersCount");
            RaisePropertyChanged("ReactivatedPublishersCount");
            RaisePropertyChanged("AverageWeekendMeetingAttendance");
        }
        #endregion

        //Show Lists
        #region Show Lists
        //Show Publishers
        public ICommand ShowPublishers
        {
            get
            {
                // Each read of the property builds a new RelayCommand bound to the current
                // instance methods; the executes keep no state of their own.
                return new RelayCommand(ShowPublishersExecute, CanShowPublishersExecute);
            }
        }
        private bool CanShowPublishersExecute()
        {
            // Needs only a selection, so publisher details can be opened for unsubmitted months as
            // well.
            return SelectedCongregationFieldServiceReport != null;
        }
        /// <summary>
        /// Publishers have no hours, so HoursList and HoursTotal are blanked rather than left over
        /// from a previously opened category.
        /// </summary>
        private void ShowPublishersExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.Publishers;
            PersonsList = PublishersList;
            HoursList = "";
            BSList = PublishersBSList;
            CountTotal = PublishersCount;
            HoursTotal = 0f;
            BSTotal = PublishersBibleStudies;

            // Uses the detail view for every category that has Bible-study columns, owned by the
            // main window and bound to this object, so it reads the window properties just set.
            CongregationFieldServiceReportPublishersDetailsView congregationFieldServiceReportPublishersDetailsView = new CongregationFieldServiceReportPublishersDetailsView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersDetailsView.ShowDialog();
        }

        public ICommand ShowAuxiliaryPioneers
        {
            get
            {
                return new RelayCommand(ShowAuxiliaryPioneersExecute, CanShowAuxiliaryPioneersExecute);
            }
        }
        private bool CanShowAuxiliaryPioneersExecute()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Auxiliary pioneers fill every window field, hours included, from their category's
        /// parallel lists and totals.
        /// </summary>
        private void ShowAuxiliaryPioneersExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.AuxiliaryPioneers;
            PersonsList = AuxiliaryPioneersList;
            HoursList = AuxiliaryPioneersHoursList;
            BSList = AuxiliaryPioneersBSList;
            CountTotal = AuxiliaryPioneersCount;
            HoursTotal = AuxiliaryPioneersHours;
            BSTotal = AuxiliaryPioneersBibleStudies;

            CongregationFieldServiceReportPublishersDetailsView congregationFieldServiceReportPublishersDetailsView = new CongregationFieldServiceReportPublishersDetailsView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersDetailsView.ShowDialog();
        }


        public ICommand ShowRegularPioneers
        {
            get
            {
                return new RelayCommand(ShowRegularPioneersExecute, CanShowRegularPioneersExecute);
            }
        }
        private bool CanShowRegularPioneersExecute()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                return true;
            }
            return false;
        }
        private void ShowRegularPioneersExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.RegularPioneers;
            PersonsList = RegularPioneersList;
            HoursList = RegularPioneersHoursList;
            BSList = RegularPioneersBSList;
            CountTotal = RegularPioneersCount;
            HoursTotal = RegularPioneersHours;
            BSTotal = RegularPioneersBibleStudies;

            CongregationFieldServiceReportPublishersDetailsView congregationFieldServiceReportPublishersDetailsView = new CongregationFieldServiceReportPublishersDetailsView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersDetailsView.ShowDialog();
        }

        public ICommand ShowSpecialPioneers
        {
            get
            {
                return new RelayCommand(ShowSpecialPioneersExecute, CanShowSpecialPioneersExecute);
            }
        }
        private bool CanShowSpecialPioneersExecute()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                return true;
            }
            return false;
        }
        private void ShowSpecialPioneersExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.SpecialPioneers;
            PersonsList = SpecialPioneersList;
            HoursList = SpecialPioneersHoursList;
            BSList = SpecialPioneersBSList;
            CountTotal = SpecialPioneersCount;
            HoursTotal = SpecialPioneersHours;
            BSTotal = SpecialPioneersBibleStudies;

            CongregationFieldServiceReportPublishersDetailsView congregationFieldServiceReportPublishersDetailsView = new CongregationFieldServiceReportPublishersDetailsView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersDetailsView.ShowDialog();
        }

        public ICommand ShowFieldMissionaries
        {
            get
            {
                return new RelayCommand(ShowFieldMissionariesExecute, CanShowFieldMissionariesExecute);
            }
        }
        private bool CanShowFieldMissionariesExecute()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                return true;
            }
            return false;
        }
        private void ShowFieldMissionariesExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.FieldMissionaries;
            PersonsList = FieldMissionariesList;
            HoursList = FieldMissionariesHoursList;
            BSList = FieldMissionariesBSList;
            CountTotal = FieldMissionariesCount;
            HoursTotal = FieldMissionariesHours;
            BSTotal = FieldMissionariesBibleStudies;

            CongregationFieldServiceReportPublishersDetailsView congregationFieldServiceReportPublishersDetailsView = new CongregationFieldServiceReportPublishersDetailsView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersDetailsView.ShowDialog();
        }
        public ICommand ShowReportsToBranch
        {
            get
            {
                return new RelayCommand(ShowReportsToBranchExecute, CanShowReportsToBranchExecute);
            }
        }
        private bool CanShowReportsToBranchExecute()
        {
            if (SelectedCongregationFieldServiceReport != null)
            {
                return true;
            }
            return false;
        }
        private void ShowReportsToBranchExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.ReportsDirectlyToBranch;
            PersonsList = ReportsToBranchList;
            HoursList = "";
            BSList = ReportsToBranchBSList;
            CountTotal = ReportsToBranchCount;
            HoursTotal = 0f;
            BSTotal = ReportsToBranchBibleStudies;

            CongregationFieldServiceReportPublishersDetailsView congregationFieldServiceReportPublishersDetailsView = new CongregationFieldServiceReportPublishersDetailsView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersDetailsView.ShowDialog();
        }

        public ICommand ShowActivePublishers
        {
            get
            {
                return new RelayCommand(ShowActivePublishersExecute, CanShowActivePublishersExecute);
            }
        }
        private bool CanShowActivePublishersExecute()
        {
            return SelectedCongregationFieldServiceReport != null;
        }
        /// <summary>
        /// Active publishers open the simpler list view, and the hours and Bible-study fields are
        /// cleared because this category has no such data.
        /// </summary>
        private void ShowActivePublishersExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.ActivePublishers;
            PersonsList = ActiveList;
            CountTotal = ActivePublishersCount;
            HoursList = BSList = "";
            HoursTotal = BSTotal = 0f;

            CongregationFieldServiceReportPublishersListView congregationFieldServiceReportPublishersListView = new CongregationFieldServiceReportPublishersListView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersListView.ShowDialog();
        }

        public ICommand ShowIrregularList
        {
            get
            {
                return new RelayCommand(ShowIrregularListExecute, CanShowIrregularListExecute);
            }
        }
        /// <summary>
        /// Requires submission because the irregular list and count are only filled for submitted
        /// reports.
        /// </summary>
        private bool CanShowIrregularListExecute()
        {
            return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted;
        }
        private void ShowIrregularListExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.IrregularPublishers;
            PersonsList = IrregularList;
            // The nullable count is null for unsubmitted reports; CanExecute already blocks that
            // case, and 0 is a fallback.
            CountTotal = IrregularPublishersCount != null ? (int)IrregularPublishersCount : 0;
            HoursList = BSList = "";
            HoursTotal = BSTotal = 0f;

            CongregationFieldServiceReportPublishersListView congregationFieldServiceReportPublishersListView = new CongregationFieldServiceReportPublishersListView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersListView.ShowDialog();
        }

        public ICommand ShowInactiveList
        {
            get
            {
                return new RelayCommand(ShowInactiveListExecute, CanShowInactiveListExecute);
            }
        }
        private bool CanShowInactiveListExecute()
        {
            return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted;
        }
        private void ShowInactiveListExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.InactivePublishers;
            PersonsList = InactiveList;
            CountTotal = InactivePublishersCount != null ? (int)InactivePublishersCount : 0;
            HoursList = BSList = "";
            HoursTotal = BSTotal = 0f;

            CongregationFieldServiceReportPublishersListView congregationFieldServiceReportPublishersListView = new CongregationFieldServiceReportPublishersListView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersListView.ShowDialog();
        }

        public ICommand ShowNewInactiveList
        {
            get
            {
                return new RelayCommand(ShowNewInactiveListExecute, CanShowNewInactiveListExecute);
            }
        }
        private bool CanShowNewInactiveListExecute()
        {
            return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted;
        }
        private void ShowNewInactiveListExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.NewInactivePublishers;
            PersonsList = NewInactiveList;
            CountTotal = NewInactivePublishersCount != null ? (int)NewInactivePublishersCount : 0;
            HoursList = BSList = "";
            HoursTotal = BSTotal = 0f;

            CongregationFieldServiceReportPublishersListView congregationFieldServiceReportPublishersListView = new CongregationFieldServiceReportPublishersListView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersListView.ShowDialog();
        }

        public ICommand ShowReactivatedList
        {
            get
            {
                return new RelayCommand(ShowReactivatedListExecute, CanShowReactivatedListExecute);
            }
        }
        private bool CanShowReactivatedListExecute()
        {
            return SelectedCongregationFieldServiceReport != null && SelectedCongregationFieldServiceReport.Submitted;
        }
        private void ShowReactivatedListExecute()
        {
            ListName = JWSchedulerDataObject.ProgramUI.ReactivatedPublishers;
            PersonsList = ReactivatedList;
            CountTotal = ReactivatedPublishersCount != null ? (int)ReactivatedPublishersCount : 0;
            HoursList = BSList = "";
            HoursTotal = BSTotal = 0f;

            CongregationFieldServiceReportPublishersListView congregationFieldServiceReportPublishersListView = new CongregationFieldServiceReportPublishersListView() { Owner = Application.Current.MainWindow, DataContext = this };
            congregationFieldServiceReportPublishersListView.ShowDialog();
        }
        #endregion


        //Copy Commands
        public ICommand CopyListData
        {
            get
            {
                return new RelayCommand(CopyListDataExecute);
            }
        }
        /// <summary>
        /// Builds comma-separated rows from the current window properties, so it copies whichever
        /// category dialog was filled last.
        /// </summary>
        private void CopyListDataExecute()
        {
            try
            {
                string FinalList = "";

                // Splitting on the individual characters \r and \n, with empty entries removed,
                // yields one element per line. Blank lines are dropped as well, which would
                // misalign the three arrays if one list had a blank line.
                string[] persons1 = PersonsList.Split(("\r\n").ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                string[] hours = HoursList.Split(("\r\n").ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                string[] BS = BSList.Split(("\r\n").ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < persons1.Length; i++)
                {
                    // Rows follow the name list. ElementAtOrDefault gives null when hours or Bible
                    // studies are shorter, which concatenates as empty. Example: "A\r\nB\r\n" with
                    // no hours or Bible studies gives "A, , " and "B, , ".
                    FinalList += persons1.ElementAtOrDefault(i) + ", " + hours.ElementAtOrDefault(i) + ", " + BS.ElementAtOrDefault(i) + Environment.NewLine;
                }

                // The clipboard text begins with the month name and list name on separate lines.
                // Any exception, including one from the clipboard, is caught by the empty catch
                // below, and the confirmation dialog is then skipped.
                Clipboard.SetText(SelectedMonthName + Environment.NewLine + ListName + Environment.NewLine + FinalList);

                CustomMessageInformationSmallView customMessageInformationSmallView = new CustomMessageInformationSmallView(JWSchedulerDataObject.ProgramUI.CopiedClipboard) { Owner = Application.Current.MainWindow, DataContext = this };
                customMessageInformationSmallView.ShowDialog();
            }
            catch
            {

            }
        }

        public ICommand SubmitFieldServiceReport
        {
            get
            {
                return new RelayCommand(SubmitFieldServiceReportExecute, CanSubmitFieldServiceReportExecute);
            }
        }
        /// <summary>
        /// Submitting and unsubmitting both require a selection, a ProgramStatus other than None,
        /// and edit access to the report view.
        /// </summary>
        private bool CanSubmitFieldServiceReportExecute()
        {
            return SelectedCongregationFieldServiceReport != null && JWSchedulerDataObject.ProgramStatus != ProgramStatusTypes.None && JWSchedulerDataObject.UserAccess.CongregationFieldServiceReportAccess == ViewAccessTypes.Edit;
        }
        /// <summary>
        /// Acts as a toggle: an unsubmitted report goes through classification and confirmation,
        /// and a submitted one goes through an are-you-sure prompt and is unsubmitted.
        /// </summary>
        private void SubmitFieldServiceReportExecute()
        {
            if (!SelectedCongregationFieldServiceReport.Submitted)
            {
                PublishersStatusUpdatedList = "";
                // Classification runs before the confirmation dialog so the summary can show the
                // planned changes. The same lists are passed to ProcessSubmitFieldServiceReport,
                // so what is confirmed is what gets applied.
                var (reactivatedPersons, newRegularPersons, newIrregularPersons, newInactivePersons) = GetNewActiveIrregularInactivePersons(SelectedCongregationFieldServiceReport.Date);

                // Each section has a heading followed by " - " lines, with the localised None text
                // when a list is empty. The same pattern repeats for all four sections.
                PublishersStatusUpdatedList += JWSchedulerDataObject.ProgramUI.ReactivatedPublishers + Environment.NewLine;
                if(reactivatedPersons.Count > 0)
                {
                    foreach (Person person in reactivatedPersons)
                    {
                        PublishersStatusUpdatedList += " - " + person.DisplayName + Environment.NewLine;
                    }
                }
                else
                {
                    PublishersStatusUpdatedList += " - " + JWSchedulerDataObject.ProgramUI.None + Environment.NewLine;
                }

                PublishersStatusUpdatedList += Environment.NewLine + JWSchedulerDataObject.ProgramUI.New + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.RegularPublishers + Environment.NewLine;
                if (newRegularPersons.Count > 0)
                {
                    foreach (Person person in newRegularPersons)
                    {
                        PublishersStatusUpdatedList += " - " + person.DisplayName + Environment.NewLine;
                    }
                }
                else
                {
                    PublishersStatusUpdatedList += " - " + JWSchedulerDataObject.ProgramUI.None + Environment.NewLine;
                }

                PublishersStatusUpdatedList += Environment.NewLine + JWSchedulerDataObject.ProgramUI.New + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.IrregularPublishers + Environment.NewLine;
                if (newIrregularPersons.Count > 0)
                {
                    foreach (Person person in newIrregularPersons)
                    {
                        PublishersStatusUpdatedList += " - " + person.DisplayName + Environment.NewLine;
                    }
                }
                else
                {
                    PublishersStatusUpdatedList += " - " + JWSchedulerDataObject.ProgramUI.None + Environment.NewLine;
                }

                PublishersStatusUpdatedList += Environment.NewLine + JWSchedulerDataObject.ProgramUI.New + JWSchedulerDataObject.ProgramUI.SPACECHAR + JWSchedulerDataObject.ProgramUI.InactivePublishers + Environment.NewLine;
                if (newInactivePersons.Count > 0)
                {
                    foreach (Person person in newInactivePersons)
                    {
                        PublishersStatusUpdatedList += " - " + person.DisplayName + Environment.NewLine;
                    }
                }
                else
                {
                    PublishersStatusUpdatedList += " - " + JWSchedulerDataObject.ProgramUI.None + Environment.NewLine;
                }

                // The confirmation view is bound to this object, which gives it access to
                // PublishersStatusUpdatedList.
                CongregationFieldServiceReportConfirmSubmitView congregationFieldServiceReportConfirmSubmitView = new CongregationFieldServiceReportConfirmSubmitView() { Owner = Application.Current.MainWindow, DataContext = this };
                // ShowDialog returns a nullable bool; closing the dialog without a result gives
                // null, which is treated like cancel.
                if (congregationFieldServiceReportConfirmSubmitView.ShowDialog().GetValueOrDefault())
                {
                    ProcessSubmitFieldServiceReport(SelectedCongregationFieldServiceReport, reactivatedPersons, newRegularPersons, newIrregularPersons, newInactivePersons);
                    RefreshFieldServiceReportValues();

                    // Person data for the app is refreshed only when the app is enabled, shows
                    // field service history, and does not allow report submission.
                    if (JWSchedulerDataObject.CongregationApp.AppEnabled && JWSchedulerDataObject.CongregationApp.AppShowMyFieldServiceHistory && !JWSchedulerDataObject.CongregationApp.AppAllowSubmitReport)
                    {
                        foreach (Person person in JWSchedulerDataObject.PersonsListApp)
                        {
                            JWSchedulerDataObject.RefreshPersonForApp(person);
                        }
                    }
                }
            }
            else
            {
                // Undoing a submission needs an explicit yes; cancelling or closing leaves the
                // report submitted.
                CustomAreYouSure customAreYouSure = new CustomAreYouSure() { Owner = Application.Current.MainWindow, DataContext = this };
                if (customAreYouSure.ShowDialog().GetValueOrDefault())
                {
                    ProcessUnsubmitFieldServiceReport(SelectedCongregationFieldServiceReport);
                    RefreshFieldServiceReportValues();
                }
            }
        }
    }
}
