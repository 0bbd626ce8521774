/*
 * Holds the program's in-memory data as one observable object. It has backing fields for
 * congregation records, language and UI state, update texts, and buffers for data shared with or
 * received from apps and servers. The constructor creates the property-changed handler delegates,
 * three one-second dispatcher timers, and a file reader and writer bound to this instance.
 * LoadProgramData runs the startup loaders in a fixed order, stops at the first failure and builds
 * a timed log. LoadConnections then starts two connection loads in the background without waiting
 * for them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.ComponentModel;
using static JW_Scheduler.UI_Objects.ProgramConstants;
using System.Windows.Controls;
using JW_Scheduler.Models;
using MicroMvvm;
using System;

namespace JW_Scheduler.Models
{
    public partial class JWSchedulerDataObject : ObservableObject
    {
        /// <summary>
        /// Each of these four lists pairs a date with a running count. They start empty, so readers
        /// never meet null before the lists are filled.
        /// </summary>
        public List<(DateTime date, int runningCount)> MidweekMeetingScheduleAssignmentsSendToAppDates { get; set; } = new List<(DateTime date, int runningCount)>();
        public List<(DateTime date, int runningCount)> MidweekMeetingScheduleDutiesSendToAppDates { get; set; } = new List<(DateTime date, int runningCount)>();
        public List<(DateTime date, int runningCount)> WeekendMeetingScheduleAssignmentsSendToAppDates { get; set; } = new List<(DateTime date, int runningCount)>();
        public List<(DateTime date, int runningCount)> WeekendMeetingScheduleDutiesSendToAppDates { get; set; } = new List<(DateTime date, int runningCount)>();

        #region Variable Declaration

        // Document Locations
        private DataConnection.Config _config = new DataConnection.Config();
        /// <summary>
        /// Every backing field starts as a new empty object or collection, so reading before any
        /// load gives empty data and not null. Most collections are ObservableCollection so
        /// bindings see added and removed items.
        /// </summary>
        private Settings _settings = new Settings();
        private Congregation _congregation = new Congregation();
        private CongregationApp _congregationApp = new CongregationApp();
        private CongregationSchedule _congregationSchedule = new CongregationSchedule();
        private CongregationTerritory _congregationTerritory = new CongregationTerritory();
        private ObservableCollection<CongregationAnnouncement> _congregationAnnouncements = new ObservableCollection<CongregationAnnouncement>();
        private ObservableCollection<CongregationDocument> _congregationDocuments = new ObservableCollection<CongregationDocument>();
        private ObservableCollection<CongregationEvent> _congregationEvents = new ObservableCollection<CongregationEvent>();
        private ObservableCollection<CongregationFieldServiceReport> _congregationFieldServiceReports = new ObservableCollection<CongregationFieldServiceReport>();
        private ObservableCollection<FieldServiceGroup> _fieldServiceGroups = new ObservableCollection<FieldServiceGroup>();
        private ObservableCollection<OtherGroup> _otherGroups = new ObservableCollection<OtherGroup>();
        private ObservableCollection<Family> _families = new ObservableCollection<Family>();
        private ObservableCollection<Circuit> _circuits = new ObservableCollection<Circuit>();
        private ObservableCollection<PublicSpeakerCongregation> _publicSpeakerCongregations = new ObservableCollection<PublicSpeakerCongregation>();
        private string _publicSpeakerSearchText = "";
        private ObservableCollection<Person> _publicSpeakers = new ObservableCollection<Person>();
        private ObservableCollection<PublicSpeakerRequest> _publicSpeakerRequests = new ObservableCollection<PublicSpeakerRequest>();
        private ObservableCollection<MeetingAttendanceRecord> _meetingAttendanceRecords = new ObservableCollection<MeetingAttendanceRecord>();
        private ObservableCollection<LiteratureItem> _literatureItems = new ObservableCollection<LiteratureItem>();
        private ObservableCollection<LiteratureRequest> _literatureRequests = new ObservableCollection<LiteratureRequest>();
        private ObservableCollection<Person> _persons = new ObservableCollection<Person>();
        private string _personSearchText = "";
        private ObservableCollection<UnavailablePeriod> _unavailablePeriods = new ObservableCollection<UnavailablePeriod>();
        private ObservableCollection<EmergencyContact> _emergencyContacts = new ObservableCollection<EmergencyContact>();
        private ObservableCollection<PublisherReport> _publisherReports = new ObservableCollection<PublisherReport>();
        private ObservableCollection<CLMSchedule> _cLMSchedules = new ObservableCollection<CLMSchedule>();
        private ObservableCollection<CLMAssignment> _cLMAssignments = new ObservableCollection<CLMAssignment>();
        private ObservableCollection<LocalNeed> _localNeeds = new ObservableCollection<LocalNeed>();
        private ObservableCollection<WeekendMeetingSchedule> _weekendMeetingSchedules = new ObservableCollection<WeekendMeetingSchedule>();
        private ObservableCollection<Assignment> _assignments = new ObservableCollection<Assignment>();
        private ObservableCollection<Duty> _duties = new ObservableCollection<Duty>();
        /// <summary>
        /// This one is a plain List, which raises no collection-change notifications, unlike its
        /// neighbours.
        /// </summary>
        private List<FieldServiceSchedule> _fieldServiceSchedules = new List<FieldServiceSchedule>();
        private ObservableCollection<FieldServiceLocation> _fieldServiceLocations = new ObservableCollection<FieldServiceLocation>();
        private ObservableCollection<FieldServiceMeeting> _fieldServiceMeetings = new ObservableCollection<FieldServiceMeeting>();
        private ObservableCollection<FieldServiceTemplate> _fieldServiceTemplates = new ObservableCollection<FieldServiceTemplate>();
        private ObservableCollection<PublicWitnessingLocation> _publicWitnessingLocations = new ObservableCollection<PublicWitnessingLocation>();
        private ObservableCollection<PublicWitnessingReservation> _publicWitnessingReservations = new ObservableCollection<PublicWitnessingReservation>();
        private ObservableCollection<PublicWitnessingTemplate> _publicWitnessingTemplates = new ObservableCollection<PublicWitnessingTemplate>();
        private ObservableCollection<MaintenanceTaskCategory> _maintenanceTaskCategories = new ObservableCollection<MaintenanceTaskCategory>();
        private ObservableCollection<MaintenanceTask> _maintenanceTasks = new ObservableCollection<MaintenanceTask>();
        private ObservableCollection<COVisitActivity> _cOVisitActivities = new ObservableCollection<COVisitActivity>();
        private ObservableCollection<Territory> _territories = new ObservableCollection<Territory>();
        private ObservableCollection<TerritoryAddress> _territoryAddresses = new ObservableCollection<TerritoryAddress>();
        private ObservableCollection<TerritoryAddressApartment> _territoryAddressApartments = new ObservableCollection<TerritoryAddressApartment>();
        private ObservableCollection<TerritoryAssignment> _territoryAssignments = new ObservableCollection<TerritoryAssignment>();
        private ObservableCollection<TerritoryCampaign> _territoryCampaigns = new ObservableCollection<TerritoryCampaign>();
        private ObservableCollection<TerritoryCategory> _territoryCategories = new ObservableCollection<TerritoryCategory>();
        private ObservableCollection<TerritoryArea> _territoryAreas = new ObservableCollection<TerritoryArea>();
        private ObservableCollection<TerritoryLabel> _territoryLabels = new ObservableCollection<TerritoryLabel>();
        private ObservableCollection<TaskUser> _tasksUser = new ObservableCollection<TaskUser>();
        private ObservableCollection<TaskAutomatic> _tasksAutomatic = new ObservableCollection<TaskAutomatic>();
        private ObservableCollection<EmailTemplate> _emailTemplates = new ObservableCollection<EmailTemplate>();
        private ObservableCollection<Device> _devices = new ObservableCollection<Device>();
        /// <summary>
        /// Also a plain List, so adding or removing items notifies nothing.
        /// </summary>
        private List<MidweekMeetingData> _midweekMeetingDataList = new List<MidweekMeetingData>();

        /// <summary>
        /// _ui holds a UserInterface instance created at construction.
        /// </summary>
        private UI_Objects.UserInterface _ui = new UI_Objects.UserInterface();

        // Language
        private List<Language> _languages = new List<Language>();

        //Templates
        private List<Template> _templates = new List<Template>();

        //Region Tips
        public List<Tip> Tips { get; set; } = new List<Tip>();

        // Program Language UI
        private UI_Objects.ProgramUI _programUI = new UI_Objects.ProgramUI();

        /// <summary>
        /// Two language contexts are kept side by side: one for the program and one for the
        /// congregation. Each has its own ProgramUI, Language and CultureInfo, and both cultures
        /// start as en-US until something assigns them.
        /// </summary>
        private UI_Objects.ProgramUI _congregationLanguageUI = new UI_Objects.ProgramUI();
        private Language _programLanguage = new Language();
        private System.Globalization.CultureInfo _programLanguageCultureInfo = new System.Globalization.CultureInfo("en-US");
        private Language _congregationLanguage = new Language();
        private System.Globalization.CultureInfo _congregationLanguageCultureInfo = new System.Globalization.CultureInfo("en-US");


        /// <summary>
        /// Outlines are held per language context. Songs are held only for the congregation
        /// language.
        /// </summary>
        private List<Outline> _programLanguageOutlines = new List<Outline>();
        private List<Outline> _congregationLanguageOutlines = new List<Outline>();
        private List<Song> _congregationLanguageSongs = new List<Song>();

        // Update Version Data
        private string _existingVersionOverviewEnglish = "";
        /// <summary>
        /// Update texts come in pairs, existing and online, each in English and in the selected
        /// language. All start empty.
        /// </summary>
        private string _onlineNewVersionOverviewEnglish = "";
        private string _existingVersionOverviewLanguage = "";
        private string _onlineNewVersionOverviewLanguage = "";
        private string _existingVersionReleaseNotesEnglish = "";
        private string _onlineNewVersionReleaseNotesEnglish = "";
        private string _existingVersionReleaseNotesLanguage = "";
        private string _onlineNewVersionReleaseNotesLanguage = "";
        private string _onlineMinorVersionReleaseNotesEnglish = "";
        private string _onlineMinorVersionReleaseNotesLanguage = "";
        private string _onlineNewMajorUpdateNumber = "";
        private string _onlineNewMinorUpdateNumber = "";

        // User Access data
        private UserAccess _userAccess = new UserAccess();

        //Registration data
        private RegistrationKey _registrationKey = new RegistrationKey();

        // Data TimeStamps
        private DataTimestamps _dataTimestamps= new DataTimestamps();

        //Sharing regiion data
        public List<SharingRegion> SharingRegions { get; set; } = new List<SharingRegion>();

        // Send to PS App
        private ObservableCollection<SharedPerson> _sharedPersons= new ObservableCollection<SharedPerson>();
        /// <summary>
        /// Maps to upload are held as Territory objects, while maps to delete are held only as
        /// strings.
        /// </summary>
        private List<Territory> _mapsToUpload = new List<Territory>();
        private List<string> _mapsToDelete= new List<string>();
        public List<AppServer> AppServers { get; set; } = new List<AppServer>();

        // Receive from app
        private ObservableCollection<AppDataToSend> _appDataToSendSummary = new ObservableCollection<AppDataToSend>();
        /// <summary>
        /// The received lists below are plain List buffers, so filling them raises no
        /// collection-change notification.
        /// </summary>
        private ObservableCollection<AppDataToReceive> _appDataToReceiveList = new ObservableCollection<AppDataToReceive>();
        private List<MeetingAttendanceRecord> _receivedMidweekMeetingAttendance = new List<MeetingAttendanceRecord>();
        private List<MeetingAttendanceRecord> _receivedWeekendMeetingAttendance = new List<MeetingAttendanceRecord>();
        private List<Territory> _receivedTerritories = new List<Territory>();
        private List<PublisherReport> _receivedPublisherReports = new List<PublisherReport>();
        private List<ContactInformation> _receivedPersonInformation = new List<ContactInformation>();
        private List<EmergencyContact> _receivedEmergencyContacts = new List<EmergencyContact>();
        private List<UnavailablePeriod> _receivedAwayPeriods = new List<UnavailablePeriod>();
        private List<TerritoryRequest> _receivedTerritoryRequests = new List<TerritoryRequest>();
        private List<LiteratureRequest> _receivedLiteratureRequests = new List<LiteratureRequest>();
        private List<HospitalityRequest> _receivedHospitalityRequests = new List<HospitalityRequest>();
        private List<TerritoryAddress> _receivedNewAddresses = new List<TerritoryAddress>();
        private List<TerritoryAddressApartment> _receivedNewApartments = new List<TerritoryAddressApartment>();
        private List<TerritoryAddress> _receivedTerritoryAddressNotes = new List<TerritoryAddress>();
        private List<TerritoryAddressApartment> _receivedTerritoryAddressApartmentNotes = new List<TerritoryAddressApartment>();

        // General
        private string _appNotificationsLog = "";

        // System
        private DataConnection.DiagnosticsReport _diagnosticsReport = new DataConnection.DiagnosticsReport();

        /// <summary>
        /// Public auto-properties like this start initialized and never null until reassigned.
        /// </summary>
        public string FeedbackRegion { get; set; } = "";

        private string _feedbackPositiveText = "";
        /// <summary>
        /// The website agreement flag for feedback starts as true.
        /// </summary>
        private bool _feedbackAgreeWebsite = true;

        private string _emailLog = "";
        /// <summary>
        /// PersonsWithPart is a public field, not a property, so it cannot be a path in a WPF
        /// binding, which binds only to properties.
        /// </summary>
        public List<string> PersonsWithPart = new List<string>();

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor only wires up handlers, timers and file access; it loads no data.
        /// LoadProgramData must be called afterwards to fill the fields.
        /// </summary>
        public JWSchedulerDataObject()
        {
            // Event Handlers
            #region Data Declaration and Event Handlers
            _settingsChangedEventHandler = new PropertyChangedEventHandler(SettingsChanged);
            // Each handler is stored in a field so the same delegate can be attached to a child
            // object's PropertyChanged and later detached.
            _congregationChangedEventHandler = new PropertyChangedEventHandler(CongregationChanged);
            _congregationAppChangedEventHandler = new PropertyChangedEventHandler(CongregationAppChanged);
            _congregationScheduleChangedEventHandler = new PropertyChangedEventHandler(CongregationScheduleChanged);
            _congregationTerritoryChangedEventHandler = new PropertyChangedEventHandler(CongregationTerritoryChanged);
            _congregationEventChangedEventHandler = new PropertyChangedEventHandler(CongregationEventChanged);
            _congregationAnnouncementChangedEventHandler = new PropertyChangedEventHandler(CongregationAnnouncementChanged);
            _congregationDocumentChangedEventHandler = new PropertyChangedEventHandler(CongregationDocumentChanged);
            _fieldServiceGroupChangedEventHandler = new PropertyChangedEventHandler(FieldServiceGroupChanged);
            _otherGroupChangedEventHandler = new PropertyChangedEventHandler(OtherGroupChanged);
            _familyChangedEventHandler = new PropertyChangedEventHandler(FamilyChanged);
            _circuitChangedEventHandler = new PropertyChangedEventHandler(CircuitChanged);
            _publicSpeakerCongregationChangedEventHandler = new PropertyChangedEventHandler(PublicSpeakerCongregationChanged);
            _publicSpeakerChangedEventHandler = new PropertyChangedEventHandler(PublicSpeakerChanged);
            _publicSpeakerRequestChangedEventHandler = new PropertyChangedEventHandler(PublicSpeakerRequestChanged);
            _congregationFieldServiceReportChangedEventHandler = new PropertyChangedEventHandler(CongregationFieldServiceReportChanged);
            _meetingAttendanceRecordChangedEventHandler = new PropertyChangedEventHandler(MeetingAttendanceRecordChanged);
            _territoryChangedEventHandler = new PropertyChangedEventHandler(TerritoryChanged);
            _territoryAddressChangedEventHandler = new PropertyChangedEventHandler(TerritoryAddressChanged);
            _territoryAddressApartmentChangedEventHandler = new PropertyChangedEventHandler(TerritoryAddressApartmentChanged);
            _territoryLabelChangedEventHandler = new PropertyChangedEventHandler(TerritoryLabelChanged);
            _territoryAssignmentChangedEventHandler = new PropertyChangedEventHandler(TerritoryAssignmentChanged);
            _territoryCategoryChangedEventHandler = new PropertyChangedEventHandler(TerritoryCategoryChanged);
            _territoryCampaignChangedEventHandler = new PropertyChangedEventHandler(TerritoryCampaignChanged);
            _territoryAreaChangedEventHandler = new PropertyChangedEventHandler(TerritoryAreaChanged);
            _literatureRequestChangedEventHandler = new PropertyChangedEventHandler(LiteratureRequestChanged);
            _literatureItemChangedEventHandler = new PropertyChangedEventHandler(LiteratureItemChanged);
            _personChangedEventHandler = new PropertyChangedEventHandler(PersonChanged);
            _unavailablePeriodChangedEventHandler = new PropertyChangedEventHandler(UnavailablePeriodChanged);
            _emergencyContactChangedEventHandler = new PropertyChangedEventHandler(EmergencyContactChanged);
            _publisherReportChangedEventHandler = new PropertyChangedEventHandler(PublisherReportChanged);
            _cLMScheduleChangedEventHandler = new PropertyChangedEventHandler(CLMScheduleChanged);
            _cLMAssignmentChangedEventHandler = new PropertyChangedEventHandler(CLMAssignmentChanged);
            _localNeedChangedEventHandler = new PropertyChangedEventHandler(LocalNeedChanged);
            _weekendMeetingScheduleChangedEventHandler = new PropertyChangedEventHandler(WeekendMeetingScheduleChanged);
            _assignmentChangedEventHandler = new PropertyChangedEventHandler(AssignmentChanged);
            _dutiesChangedEventHandler = new PropertyChangedEventHandler(DutyChanged);
            _fieldServiceLocationChangedEventHandler = new PropertyChangedEventHandler(FieldServiceLocationChanged);
            _fieldServiceMeetingChangedEventHandler = new PropertyChangedEventHandler(FieldServiceMeetingChanged);
            _fieldServiceTemplateChangedEventHandler = new PropertyChangedEventHandler(FieldServiceTemplateChanged);
            _publicWitnessingLocationChangedEventHandler = new PropertyChangedEventHandler(PublicWitnessingLocationChanged);
            _publicWitnessingReservationChangedEventHandler = new PropertyChangedEventHandler(PublicWitnessingReservationChanged);
            _publicWitnessingTemplateChangedEventHandler = new PropertyChangedEventHandler(PublicWitnessingTemplateChanged);
            _maintenanceTaskChangedEventHandler = new PropertyChangedEventHandler(MaintenanceTaskChanged);
            _maintenanceTaskCategoryChangedEventHandler = new PropertyChangedEventHandler(MaintenanceTaskCategoryChanged);
            _cOVisitActivityChangedEventHandler = new PropertyChangedEventHandler(COVisitActivityChanged);
            _emailTemplateChangedEventHandler = new PropertyChangedEventHandler(EmailTemplateChanged);
            _taskUserChangedEventHandler = new PropertyChangedEventHandler(TaskUserChanged);
            _taskAutomaticChangedEventHandler = new PropertyChangedEventHandler(TaskAutomaticChanged);
            _dataTimestampsChangedEventHandler = new PropertyChangedEventHandler(DataTimestampsChanged);
            _userAccessChangedEventHandler = new PropertyChangedEventHandler(UserAccessChanged);

            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
            // when this object is built on the UI thread, the save tick runs there too. The timer
            // is only configured here; it does not run until started.
            _saveDataTimer = new System.Windows.Threading.DispatcherTimer()
            {
                Interval = new TimeSpan(0, 0, 1)
            };
            // Each tick calls SaveDataTimerTick, one second after the timer is started.
            _saveDataTimer.Tick += new EventHandler(SaveDataTimerTick);

            // Timer for sending congregation sharing data, also one second and not started here.
            _sendCongregationSharingDataTimer = new System.Windows.Threading.DispatcherTimer()
            {
                Interval = new TimeSpan(0, 0, 1)
            };
            // Each tick calls SendSharedDataTimerTick.
            _sendCongregationSharingDataTimer.Tick += new EventHandler(SendSharedDataTimerTick);

            // Third one-second timer, used for public speaker sharing data.
            _sendPublicSpeakerSharingDataTimer= new System.Windows.Threading.DispatcherTimer()
            {
                Interval = new TimeSpan(0, 0, 1)
            };
            // Each tick calls SendPublicSpeakerSharingDataTimerTick.
            _sendPublicSpeakerSharingDataTimer.Tick += new EventHandler(SendPublicSpeakerSharingDataTimerTick);

            // The writer and reader are given this instance. They are created last, after all
            // handlers and timers exist.
            FileWriter = new DataConnection.FileWriter(this);
            FileReader = new DataConnection.FileReader(this);
            #endregion
        }
        #endregion

        #region Load Program Data

        /// <summary>
        /// Returns whether startup loading succeeded, a timed log of the steps that passed, and an
        /// error text. Each step returns its own success flag and error. The first failure ends the
        /// method, so later steps never run. For example, if LoadSettings fails, the log holds the
        /// header and the Config OK line, and the error is the settings heading, a newline, then
        /// the inner error.
        /// </summary>
        public (bool success, string log, string error) LoadProgramData(System.Diagnostics.Stopwatch stopwatch)
        {
            // success and error are filled by tuple deconstruction from each loader in turn.
            bool success;
            string error;
            // This line runs before the try block, so an exception while formatting the elapsed
            // time leaves the method instead of being turned into an error result.
            string log = stopwatch.Elapsed.ToString(UI_Objects.ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": LoadProgramData()" + Environment.NewLine;

            try
            {
                // Always load the configuration first as all other functions are dependent on this
                (success, error) = LoadConfig();
                // On failure, the returned flag is the loader's false, and the log so far is kept
                // for the caller.
                if (!success)
                {
                    return (success, log, "Load Config ERROR!" + Environment.NewLine + error);
                }
                // Log lines for each step are indented two spaces under the header line and carry
                // the elapsed time when that step finished.
                log = log + "  " + stopwatch.Elapsed.ToString(UI_Objects.ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Config OK!" + Environment.NewLine;
                

                // Load the Settings file
                (success, error) = LoadSettings();
                if (!success)
                {
                    return (success, log, "Load Settings ERROR!" + Environment.NewLine + error);
                }
                log = log + "  " + stopwatch.Elapsed.ToString(UI_Objects.ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Settings OK!" + Environment.NewLine;

                // Load the languages
                (success, error) = LoadLanguages();
                if (!success)
                {
                    return (success, log, "Load Languages ERROR!" + Environment.NewLine + error);
                }
                log = log + "  " + stopwatch.Elapsed.ToString(UI_Objects.ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Languages OK!" + Environment.NewLine;

                // Load the user interface objects after languages as some objects contain languages
                (success, error) = LoadProgramUI();
                if (!success)
                {
                    return (success, log, "Load Program UI ERROR!" + Environment.NewLine + error);
                }
                log = log + "  " + stopwatch.Elapsed.ToString(UI_Objects.ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Program UI OK!" + Environment.NewLine;

                // Load version information
                (success, error) = LoadVersionInformation();
                if (!success)
                {
                    return (success, log, "Load Version Information ERROR!" + Environment.NewLine + error);
                }
                log = log + "  " + stopwatch.Elapsed.ToString(UI_Objects.ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Version Information OK!" + Environment.NewLine;


                // Load the Online Congregation Share Connection 
                (success, error) = LoadCongregationSharingConnection();
                if (!success)
                {
                    return (success, log, "Load Congregation Sharing Connection ERROR!" + Environment.NewLine + error);
                }
                log = log + "  " + stopwatch.Elapsed.ToString(UI_Objects.ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Congregation Sharing Connection OK!" + Environment.NewLine;


                // Load the PELDENOR Publisher app Connection 
                (success, error) = LoadNWPublisherAppConnection();
                if (!success)
                {
                    return (success, log, "Load PELDENOR Publisher app Connection ERROR!" + Environment.NewLine + error);
                }
                log = log + "  " + stopwatch.Elapsed.ToString(UI_Objects.ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load PELDENOR Publisher app Connection OK!" + Environment.NewLine;


                // Load the Online Public Speaker Connection 
                (success, error) = LoadPublicSpeakerSharingConnection();
                if (!success)
                {
                    return (success, log, "Load Public Speaker Sharing Connection ERROR!" + Environment.NewLine + error);
                }
                log = log + "  " + stopwatch.Elapsed.ToString(UI_Objects.ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": Load Public Speaker Sharing Connection OK!" + Environment.NewLine;


                // Reached only when every step succeeded; the error text is empty.
                return (true, log, "");
            }
            catch (Exception ex)
            {
                // Any exception thrown by a loader is caught here and becomes a false result.
                // ex.ToString includes the exception type, message and stack trace, and the log
                // keeps the lines of the steps that finished before it.
                return (false, log, "LoadProgramData() ERROR: " + ex.ToString() + Environment.NewLine);
            }
        }

        /// <summary>
        /// Starts the diagnostics and license server connection loads on thread-pool threads and
        /// returns at once. The tasks are not stored or awaited, so the two may finish in either
        /// order, any failure they end with is not seen here, and the code they reach runs off the
        /// dispatcher thread.
        /// </summary>
        public void LoadConnections()
        {
            // Check for connection to the diagnostics server
            Task.Run(() =>
            {
                return LoadDiagnosticsConnection();
            });

            // Load the License Server Connection 
            Task.Run(() =>
            {
                return LoadLicenseServerConnectionAsync();
            });
        }

        #endregion 


    }
}
