/*
 * Builds, for a congregation-sharing overview, one comma-separated list of display names per
 * access area, showing which shared persons hold edit rights there, plus administrators and report
 * receivers. CreatePersonsUserAccessEditList, run directly or through the
 * RefreshUserAccessEditPersons command, drops persons flagged for remote deletion and stores one
 * ID query per area in private fields. It turns each query into a name string through
 * CreateDisplayNameString and then calls SetWarnings, which reads the same fields to set two
 * warning flags. Every string and flag is exposed through a property that raises PropertyChanged
 * only when its value changes, so bound views update after each refresh.
 */
#region ======================================================================= USING DIRECTIVES

using JW_Scheduler.Models;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

#endregion ===================================================================== USING DIRECTIVES

namespace JW_Scheduler.ViewModels.CongregationSharingViewModels
{
    #region ====================================================================== CLASSES

    /// <summary>
    /// No state is computed at construction: every list property is null and both flags are false
    /// until CreatePersonsUserAccessEditList has run once.
    /// </summary>
    internal class CongregationSharingOverviewViewModel : ObservableObject
    {
        #region ----------------------------------------------------------------- Members

        #region IEnumerable

        /// <summary>
        /// One ID sequence per area, each written by CreatePersonsUserAccessEditList and read again
        /// by SetWarnings. They hold deferred LINQ queries, not copied lists, so each Count() in
        /// SetWarnings reruns the filter over the current contents of
        /// JWSchedulerDataObject.SharedPersons. They stay null until the first refresh, which is
        /// why SetWarnings is called only at the end of that method.
        /// </summary>
        private IEnumerable<int> _congregationAdministratorsPersonIDs;
        private IEnumerable<int> _personsEditInformationBoardPersonIDs;
        private IEnumerable<int> _personsEditCongregationEventsPersonIDs;
        private IEnumerable<int> _personsEditCongregationFieldServiceReportS1PersonIDs;
        private IEnumerable<int> _personsEditOtherGroupssPersonIDs;
        private IEnumerable<int> _personsEditMeetingAttendancePersonIDs;
        private IEnumerable<int> _personsEditLiteraturePersonIDs;
        private IEnumerable<int> _personsEditPersonInformationPersonIDs;
        private IEnumerable<int> _personsEditPersonSpiritualPersonIDs;
        private IEnumerable<int> _personsEditPersonAssignPersonIDs;
        private IEnumerable<int> _personsEditPublisherReportsPersonIDs;
        private IEnumerable<int> _personsEditLifeAndMinistryMeetingPersonIDs;
        private IEnumerable<int> _personsEditLocalNeedsPersonIDs;
        private IEnumerable<int> _personsEditPublicTalksPersonIDs;
        private IEnumerable<int> _personsEditFieldServicePersonIDs;
        private IEnumerable<int> _personsEditDutiesPersonIDs;
        private IEnumerable<int> _personsEditMaintenancePersonIDs;
        private IEnumerable<int> _personsEditCleaningAndGardenCarePersonIDs;
        private IEnumerable<int> _personsEditTerritoriesPersonIDs;
        private IEnumerable<int> _personsReceivePublisherReportsPersonIDs;
        private IEnumerable<int> _personsEditTasksPersonIDs;

        #endregion IEnumerable

        /// <summary>
        /// Backing fields for the name-string properties below. They are public, but assigning one
        /// directly skips RaisePropertyChanged, so a bound view only sees a change made through the
        /// matching property.
        /// </summary>
        public string _congregationAdministrators;
        public string _personsEditInformationBoard;
        public string _personsEditCongregationEvents;
        public string _personsEditCongregationFieldServiceReportS1;
        public string _personsEditOtherGroups;
        public string _personsEditMeetingAttendance;
        public string _personsEditLiterature;
        public string _personsEditPersonInformation;
        public string _personsEditPersonSpiritual;
        public string _personsEditPersonAssign;
        public string _personsEditPublisherReports;
        public string _personsEditLifeAndMinistryMeeting;
        public string _personsEditLocalNeeds;
        public string _personsEditPublicTalks;
        public string _personsEditFieldService;
        public string _personsEditDuties;
        public string _personsEditMaintenance;
        public string _personsEditCleaningAndGardenCare;
        public string _personsEditTerritories;
        public string _personsReceivePublisherReports;
        public string _personsEditTasks;

        /// <summary>
        /// Backing fields for the two warning flags that SetWarnings sets; both start as false.
        /// </summary>
        public bool _hasOneSharingAdministrator;
        public bool _hasMoreThanThreePersonsEdit;

        #endregion -------------------------------------------------------------- Members

        /// <summary>
        /// Supplies both the shared-person list and the name lookup; it is set once in the
        /// constructor and never replaced.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; }

        #region ----------------------------------------------------------------- Constructor

        /// <summary>
        /// Only stores the data object. No lists are built here, so the owner must call
        /// CreatePersonsUserAccessEditList or execute RefreshUserAccessEditPersons before the
        /// properties hold anything.
        /// </summary>
        public CongregationSharingOverviewViewModel(JWSchedulerDataObject jwSchedulerDataObject)
        {
            JWSchedulerDataObject = jwSchedulerDataObject;
        }

        #endregion -------------------------------------------------------------- Constructor

        #region ----------------------------------------------------------------- ICommands
        /// <summary>
        /// Lets a view trigger a rebuild of all lists and flags on demand.
        /// </summary>
        public ICommand RefreshUserAccessEditPersons
        {
            get
            {
                // A new RelayCommand instance is created on every read of the property; it wraps
                // only the execute method, with no can-execute check passed.
                return new RelayCommand(RefreshUserAccessEditPersonsExecute);
            }
        }

        #region RelayCommand Methods

        /// <summary>
        /// Nothing is cached between runs, so each execution recomputes every string and both flags
        /// from the current data.
        /// </summary>
        private void RefreshUserAccessEditPersonsExecute()
        {
            CreatePersonsUserAccessEditList();
        }

        #endregion RelayCommand Methods
        #endregion -------------------------------------------------------------- ICommands

        #region ----------------------------------------------------------------- Methods

        /// <summary>
        /// Rebuilds every access list in a fixed pattern: select the IDs of persons meeting one
        /// area's condition, store that query in its field, then set the matching property to the
        /// joined names. Most areas test for ViewAccessTypes.Edit, so any other access value is
        /// left out. Administrators and report receivers test a bool flag instead, and publisher
        /// reports add a group condition. SetWarnings must stay last because it reads every ID
        /// field this method assigns.
        /// </summary>
        public void CreatePersonsUserAccessEditList()
        {
            // Persons whose RemotelyDeleteData is true are dropped here once. Every area query
            // below is built on this filtered sequence, so such persons appear in no list and
            // count toward no warning.
            IEnumerable<SharedPerson> sharedPersons = JWSchedulerDataObject.SharedPersons.Where(x => x.RemotelyDeleteData == false);
            // Administrators are chosen by the HasCongregationAdministrationAccess flag, not by an
            // access level; this list alone feeds HasOneSharingAdministrator.
            _congregationAdministratorsPersonIDs = sharedPersons.Where(x => x.UserAccess.HasCongregationAdministrationAccess).Select(x => x.ID);
            CongregationAdministrators = CreateDisplayNameString(_congregationAdministratorsPersonIDs);

            // Persons whose information-board access is anything other than Edit are left out; the
            // same rule holds for each Edit comparison below.
            _personsEditInformationBoardPersonIDs = sharedPersons.Where(x => x.UserAccess.InformationBoardAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditInformationBoard = CreateDisplayNameString(_personsEditInformationBoardPersonIDs);

            _personsEditCongregationEventsPersonIDs = sharedPersons.Where(x => x.UserAccess.CongregationEventsAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditCongregationEvents = CreateDisplayNameString(_personsEditCongregationEventsPersonIDs);

            _personsEditCongregationFieldServiceReportS1PersonIDs = sharedPersons.Where(x => x.UserAccess.CongregationFieldServiceReportAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditCongregationFieldServiceReportS1 = CreateDisplayNameString(_personsEditCongregationFieldServiceReportS1PersonIDs);

            _personsEditOtherGroupssPersonIDs = sharedPersons.Where(x => x.UserAccess.CongregationOtherGroupsAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditOtherGroups = CreateDisplayNameString(_personsEditOtherGroupssPersonIDs);

            _personsEditMeetingAttendancePersonIDs = sharedPersons.Where(x => x.UserAccess.CongregationMeetingAttendanceAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditMeetingAttendance = CreateDisplayNameString(_personsEditMeetingAttendancePersonIDs);

            _personsEditLiteraturePersonIDs = sharedPersons.Where(x => x.UserAccess.LiteratureAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditLiterature = CreateDisplayNameString(_personsEditLiteraturePersonIDs);

            _personsEditPersonInformationPersonIDs = sharedPersons.Where(x => x.UserAccess.PersonInformationAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditPersonInformation = CreateDisplayNameString(_personsEditPersonInformationPersonIDs);

            _personsEditPersonSpiritualPersonIDs = sharedPersons.Where(x => x.UserAccess.PersonSpiritualAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditPersonSpiritual = CreateDisplayNameString(_personsEditPersonSpiritualPersonIDs);

            _personsEditPersonAssignPersonIDs = sharedPersons.Where(x => x.UserAccess.PersonAssignAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditPersonAssign = CreateDisplayNameString(_personsEditPersonAssignPersonIDs);

            // Publisher reports need two conditions: Edit access and a PublisherRecordsGroupID
            // equal to -1. A person with Edit access but any other group ID, say 5, is not listed
            // here and does not count toward the more-than-three warning.
            _personsEditPublisherReportsPersonIDs = sharedPersons.Where(x => x.UserAccess.PersonPublisherRecordsAccess == UI_Objects.Enums.ViewAccessTypes.Edit && x.UserAccess.PublisherRecordsGroupID == -1).Select(x => x.ID);
            PersonsEditPublisherReports = CreateDisplayNameString(_personsEditPublisherReportsPersonIDs);

            _personsEditLifeAndMinistryMeetingPersonIDs = sharedPersons.Where(x => x.UserAccess.ScheduleLifeAndMinistryMeetingAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditLifeAndMinistryMeeting = CreateDisplayNameString(_personsEditLifeAndMinistryMeetingPersonIDs);

            _personsEditLocalNeedsPersonIDs = sharedPersons.Where(x => x.UserAccess.ScheduleLocalNeedsAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditLocalNeeds = CreateDisplayNameString(_personsEditLocalNeedsPersonIDs);

            _personsEditPublicTalksPersonIDs = sharedPersons.Where(x => x.UserAccess.SchedulePublicTalksAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditPublicTalks = CreateDisplayNameString(_personsEditPublicTalksPersonIDs);

            _personsEditFieldServicePersonIDs = sharedPersons.Where(x => x.UserAccess.ScheduleFieldServiceAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditFieldService = CreateDisplayNameString(_personsEditFieldServicePersonIDs);

            _personsEditDutiesPersonIDs = sharedPersons.Where(x => x.UserAccess.ScheduleDutiesAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditDuties = CreateDisplayNameString(_personsEditDutiesPersonIDs);

            _personsEditMaintenancePersonIDs = sharedPersons.Where(x => x.UserAccess.ScheduleMaintenanceAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditMaintenance = CreateDisplayNameString(_personsEditMaintenancePersonIDs);

            _personsEditCleaningAndGardenCarePersonIDs = sharedPersons.Where(x => x.UserAccess.ScheduleCleaningAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditCleaningAndGardenCare = CreateDisplayNameString(_personsEditCleaningAndGardenCarePersonIDs);

            _personsEditTerritoriesPersonIDs = sharedPersons.Where(x => x.UserAccess.TerritoriesAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditTerritories = CreateDisplayNameString(_personsEditTerritoriesPersonIDs);

            // Unlike the areas above, this list follows the AppReceiveAppDataPublisherReports flag
            // rather than an access level, yet it still takes part in the more-than-three check.
            _personsReceivePublisherReportsPersonIDs = sharedPersons.Where(x => x.UserAccess.AppReceiveAppDataPublisherReports).Select(x => x.ID);
            PersonsReceivePublisherReports = CreateDisplayNameString(_personsReceivePublisherReportsPersonIDs);

            _personsEditTasksPersonIDs = sharedPersons.Where(x => x.UserAccess.TasksAccess == UI_Objects.Enums.ViewAccessTypes.Edit).Select(x => x.ID);
            PersonsEditTasks = CreateDisplayNameString(_personsEditTasksPersonIDs);

            // Runs only after every ID field has been assigned; on a first call those fields are
            // still null before this point, and Count() on a null sequence throws
            // ArgumentNullException.
            SetWarnings();
        }

        /// <summary>
        /// Joins display names in the order the IDs are enumerated, which follows the order of
        /// SharedPersons. Each name comes from JWSchedulerDataObject.GetPersonName in DisplayName
        /// format. An empty ID sequence skips the loop and yields an empty string, not null, so an
        /// area with nobody shows blank.
        /// </summary>
        string CreateDisplayNameString(IEnumerable<int> personIDs)
        {
            string result = "";

            foreach (int personID in personIDs)
            {
                // Every name is followed by a comma and a space, so the loop always leaves one
                // separator too many at the end.
                result += JWSchedulerDataObject.GetPersonName(personID, UI_Objects.Enums.NameFormats.DisplayName, "", false) + ", ";
            }

            // Removes that trailing separator. For the names "A B" and "C" the loop builds "A B,
            // C, ", TrimEnd(' ') gives "A B, C," and TrimEnd(',') gives "A B, C". The space has to
            // go first, or the comma would not be at the end to be trimmed.
            return result.TrimEnd(' ').TrimEnd(',');
        }

        /// <summary>
        /// Derives two warnings from the ID fields; each Count() enumerates its query again rather
        /// than reading a stored total.
        /// </summary>
        void SetWarnings()
        {
            // True only for exactly one administrator: zero, or two or more, both give false.
            HasOneSharingAdministrator = _congregationAdministratorsPersonIDs.Count() == 1;
            // True when any single area has four or more persons; three in every area still gives
            // false. Administrators are not part of this check, while report receivers are.
            // Evaluation stops at the first list over three because || short-circuits.
            HasMoreThanThreePersonsEdit = _personsEditInformationBoardPersonIDs.Count() > 3
                || _personsEditCongregationEventsPersonIDs.Count() > 3
                || _personsEditCongregationFieldServiceReportS1PersonIDs.Count() > 3
                || _personsEditOtherGroupssPersonIDs.Count() > 3
                || _personsEditMeetingAttendancePersonIDs.Count() > 3
                || _personsEditLiteraturePersonIDs.Count() > 3
                || _personsEditPersonInformationPersonIDs.Count() > 3
                || _personsEditPersonSpiritualPersonIDs.Count() > 3
                || _personsEditPersonAssignPersonIDs.Count() > 3
                || _personsEditPublisherReportsPersonIDs.Count() > 3
                || _personsEditLifeAndMinistryMeetingPersonIDs.Count() > 3
                || _personsEditLocalNeedsPersonIDs.Count() > 3
                || _personsEditPublicTalksPersonIDs.Count() > 3
                || _personsEditFieldServicePersonIDs.Count() > 3
                || _personsEditDutiesPersonIDs.Count() > 3
                || _personsEditMaintenancePersonIDs.Count() > 3
                || _personsEditCleaningAndGardenCarePersonIDs.Count() > 3
                || _personsEditTerritoriesPersonIDs.Count() > 3
                || _personsReceivePublisherReportsPersonIDs.Count() > 3
                || _personsEditTasksPersonIDs.Count() > 3;
        }

        #endregion -------------------------------------------------------------- Methods

        #region ----------------------------------------------------------------- Properties

        /// <summary>
        /// Names of all administrators; null until the first refresh and empty when there are none.
        /// </summary>
        public string CongregationAdministrators
        {
            get { return _congregationAdministrators; }
            set
            {
                // The comparison is by string value, so a refresh that yields identical names
                // raises no PropertyChanged for this property; every property below follows the
                // same rule.
                if (_congregationAdministrators != value)
                {
                    _congregationAdministrators = value;
                    RaisePropertyChanged("CongregationAdministrators");
                }
            }
        }

        /// <summary>
        /// Filled from InformationBoardAccess at each refresh; it does not follow later changes to
        /// the data until the next refresh.
        /// </summary>
        public string PersonsEditInformationBoard
        {
            get { return _personsEditInformationBoard; }
            set
            {
                if (_personsEditInformationBoard != value)
                {
                    _personsEditInformationBoard = value;
                    RaisePropertyChanged("PersonsEditInformationBoard");
                }
            }
        }

        public string PersonsEditCongregationEvents
        {
            get { return _personsEditCongregationEvents; }
            set
            {
                if (_personsEditCongregationEvents != value)
                {
                    _personsEditCongregationEvents = value;
                    RaisePropertyChanged("PersonsEditCongregationEvents");
                }
            }
        }

        public string PersonsEditCongregationFieldServiceReportS1
        {
            get { return _personsEditCongregationFieldServiceReportS1; }
            set
            {
                if (_personsEditCongregationFieldServiceReportS1 != value)
                {
                    _personsEditCongregationFieldServiceReportS1 = value;
                    RaisePropertyChanged("PersonsEditCongregationFieldServiceReportS1");
                }
            }
        }

        public string PersonsEditOtherGroups
        {
            get { return _personsEditOtherGroups; }
            set
            {
                if (_personsEditOtherGroups != value)
                {
                    _personsEditOtherGroups = value;
                    RaisePropertyChanged("PersonsEditOtherGroups");
                }
            }
        }

        public string PersonsEditMeetingAttendance
        {
            get { return _personsEditMeetingAttendance; }
            set
            {
                if (_personsEditMeetingAttendance != value)
                {
                    _personsEditMeetingAttendance = value;
                    RaisePropertyChanged("PersonsEditMeetingAttendance");
                }
            }
        }

        public string PersonsEditLiterature
        {
            get { return _personsEditLiterature; }
            set
            {
                if (_personsEditLiterature != value)
                {
                    _personsEditLiterature = value;
                    RaisePropertyChanged("PersonsEditLiterature");
                }
            }
        }

        public string PersonsEditPersonInformation
        {
            get { return _personsEditPersonInformation; }
            set
            {
                if (_personsEditPersonInformation != value)
                {
                    _personsEditPersonInformation = value;
                    RaisePropertyChanged("PersonsEditPersonInformation");
                }
            }
        }

        public string PersonsEditPersonSpiritual
        {
            get { return _personsEditPersonSpiritual; }
            set
            {
                if (_personsEditPersonSpiritual != value)
                {
                    _personsEditPersonSpiritual = value;
                    RaisePropertyChanged("PersonsEditPersonSpiritual");
                }
            }
        }

        public string PersonsEditPersonAssign
        {
            get { return _personsEditPersonAssign; }
            set
            {
                if (_personsEditPersonAssign != value)
                {
                    _personsEditPersonAssign = value;
                    RaisePropertyChanged("PersonsEditPersonAssign");
                }
            }
        }

        /// <summary>
        /// Excludes persons whose publisher-record Edit access carries a group ID other than -1, so
        /// this list can be shorter than the set of all persons with Edit access on publisher
        /// records.
        /// </summary>
        public string PersonsEditPublisherReports
        {
            get { return _personsEditPublisherReports; }
            set
            {
                if (_personsEditPublisherReports != value)
                {
                    _personsEditPublisherReports = value;
                    RaisePropertyChanged("PersonsEditPublisherReports");
                }
            }
        }
        public string PersonsEditLifeAndMinistryMeeting
        {
            get { return _personsEditLifeAndMinistryMeeting; }
            set
            {
                if (_personsEditLifeAndMinistryMeeting != value)
                {
                    _personsEditLifeAndMinistryMeeting = value;
                    RaisePropertyChanged("PersonsEditLifeAndMinistryMeeting");
                }
            }
        }

        public string PersonsEditLocalNeeds
        {
            get { return _personsEditLocalNeeds; }
            set
            {
                if (_personsEditLocalNeeds != value)
                {
                    _personsEditLocalNeeds = value;
                    RaisePropertyChanged("PersonsEditLocalNeeds");
                }
            }
        }

        public string PersonsEditPublicTalks
        {
            get { return _personsEditPublicTalks; }
            set
            {
                if (_personsEditPublicTalks != value)
                {
                    _personsEditPublicTalks = value;
                    RaisePropertyChanged("PersonsEditPublicTalks");
                }
            }
        }

        public string PersonsEditFieldService
        {
            get { return _personsEditFieldService; }
            set
            {
                if (_personsEditFieldService != value)
                {
                    _personsEditFieldService = value;
                    RaisePropertyChanged("PersonsEditFieldService");
                }
            }
        }

        public string PersonsEditDuties
        {
            get { return _personsEditDuties; }
            set
            {
                if (_personsEditDuties != value)
                {
                    _personsEditDuties = value;
                    RaisePropertyChanged("PersonsEditDuties");
                }
            }
        }

        public string PersonsEditMaintenance
        {
            get { return _personsEditMaintenance; }
            set
            {
                if (_personsEditMaintenance != value)
                {
                    _personsEditMaintenance = value;
                    RaisePropertyChanged("PersonsEditMaintenance");
                }
            }
        }

        /// <summary>
        /// Filled from ScheduleCleaningAccess, the only condition used for this list.
        /// </summary>
        public string PersonsEditCleaningAndGardenCare
        {
            get { return _personsEditCleaningAndGardenCare; }
            set
            {
                if (_personsEditCleaningAndGardenCare != value)
                {
                    _personsEditCleaningAndGardenCare = value;
                    RaisePropertyChanged("PersonsEditCleaningAndGardenCare");
                }
            }
        }

        public string PersonsEditTerritories
        {
            get { return _personsEditTerritories; }
            set
            {
                if (_personsEditTerritories != value)
                {
                    _personsEditTerritories = value;
                    RaisePropertyChanged("PersonsEditTerritories");
                }
            }
        }

        /// <summary>
        /// Lists persons by the receive flag, not by edit access, although it sits with the edit
        /// lists and counts toward the same warning.
        /// </summary>
        public string PersonsReceivePublisherReports
        {
            get { return _personsReceivePublisherReports; }
            set
            {
                if (_personsReceivePublisherReports != value)
                {
                    _personsReceivePublisherReports = value;
                    RaisePropertyChanged("PersonsReceivePublisherReports");
                }
            }
        }

        public string PersonsEditTasks
        {
            get { return _personsEditTasks; }
            set
            {
                if (_personsEditTasks != value)
                {
                    _personsEditTasks = value;
                    RaisePropertyChanged("PersonsEditTasks");
                }
            }
        }

        /// <summary>
        /// Bound flag for the single-administrator warning; it changes only through SetWarnings.
        /// </summary>
        public bool HasOneSharingAdministrator
        {
            get { return _hasOneSharingAdministrator; }
            set
            {
                if (_hasOneSharingAdministrator != value)
                {
                    _hasOneSharingAdministrator = value;
                    RaisePropertyChanged("HasOneSharingAdministrator");
                }
            }
        }

        /// <summary>
        /// Bound flag for the over-three-editors warning. It reflects the data as of the last
        /// refresh, not live changes, because SetWarnings runs only inside
        /// CreatePersonsUserAccessEditList.
        /// </summary>
        public bool HasMoreThanThreePersonsEdit
        {
            get { return _hasMoreThanThreePersonsEdit; }
            set
            {
                if (_hasMoreThanThreePersonsEdit != value)
                {
                    _hasMoreThanThreePersonsEdit = value;
                    RaisePropertyChanged("HasMoreThanThreePersonsEdit");
                }
            }
        }

        #endregion -------------------------------------------------------------- Properties
    }

    #endregion =================================================================== CLASSES
}
