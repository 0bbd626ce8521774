/*
 * Builds the program's main view model. The constructor runs the loading stages in order: program
 * data, then the user's data, then user access, then the trial expiry, registration key and
 * connections. A stage runs only while the ones before it succeeded, and the result is recorded in
 * LoadedSuccesfully and a startup log. It then creates the update connector and the child view
 * models, subscribes to both sharing connectors, and hooks the main window's Loaded and Closing
 * events, where the rest of start-up and shutdown continue. The other members are bindable state:
 * the child view models, an object and an enum for each area's selected sub view, the quick step
 * and dialog values, the navigation history, and two timers. Between them the timers close the
 * program after a run of minutes without a mouse click, with a seconds countdown first.
 */
using JW_Scheduler.DataConnection;
using JW_Scheduler.Helpers;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using JW_Scheduler.ViewModels.AppViewModels;
using JW_Scheduler.ViewModels.CongregationSharingViewModels;
using JW_Scheduler.ViewModels.CongregationViewModels;
using JW_Scheduler.ViewModels.HelpViewModels;
using JW_Scheduler.ViewModels.MeViewModels;
using JW_Scheduler.ViewModels.OtherViewModels;
using JW_Scheduler.ViewModels.PrintingViewModels;
using JW_Scheduler.ViewModels.PublicSpeakerSharingViewModels;
using JW_Scheduler.ViewModels.ScheduleViewModels;
using JW_Scheduler.ViewModels.TerritoriesViewModels;
using MicroMvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace JW_Scheduler.ViewModels
{
    /// <summary>
    /// The start of the main view model: the constructor (loads the program data, creates the view models, hooks the main
    /// window's Loaded and Closing events), the view models, the selected views, the navigation history, the quick step state
    /// and the inactivity timers.
    /// </summary>
    internal partial class MainViewModel : ObservableObject
    {
        #region Constructor
        /// <summary>
        /// Application.Current.MainWindow must already exist when this runs, because its Loaded and
        /// Closing events are hooked at the end. MainWindow.StartupStopwatch is read for the timing
        /// entries in the log.
        /// </summary>
        public MainViewModel()
        {
            // The header opens the startup log. Each loading stage appends its own log text, and a
            // timestamped line follows the view model creation.
            _startupLog = "=== NW Scheduler Loading ===" + Environment.NewLine;

            // One data object is created here and exposed through JWSchedulerDataObject. The
            // loading stages fill it, and the update connector receives it.
            JWSchedulerDataObject = new JWSchedulerDataObject();

            // The deconstructed success, log and error are reused by the later stages. Once a
            // stage fails, the others are skipped and error keeps the message of that first
            // failure.
            var (success, log, error) = JWSchedulerDataObject.LoadProgramData(MainWindow.StartupStopwatch);
            _startupLog += log;

            // For example, if LoadProgramData fails, LoadMyData and LoadUserAccess never run, the
            // registration block is skipped, and the program data error is what gets logged.
            // LoadMyData gets false here; BackupRestoreViewModel passes true when it reloads from
            // a restored backup.
            if (success)
            {
                (success, log, error) = JWSchedulerDataObject.LoadMyData(MainWindow.StartupStopwatch, false);
                // The log text is appended whether or not LoadMyData succeeded, so a failed stage
                // still leaves its trace in the startup log.
                _startupLog += log;
                // The saved user access, read once the congregation is loaded (its sharing decides what is unlocked)
                if (success) (success, error) = JWSchedulerDataObject.LoadUserAccess(false);
            }

            // Reached only when program data, my data and user access all loaded. The trial expiry
            // is set before the key is loaded, and a failing key sets success to false for the
            // rest of the constructor.
            if (success)
            {
                // The registration key is checked against the loaded settings (e-mail) and congregation (ID)
                JWSchedulerDataObject.SetFreeTrialExpiry();
                (success, error) = JWSchedulerDataObject.LoadLocalRegistrationKey();
                // LoadConnections runs even when LoadLocalRegistrationKey failed, and its outcome
                // is not folded into success.
                JWSchedulerDataObject.LoadConnections();
            }

            // A failure is only written to the error log. The constructor carries on, so the view
            // models, connectors and window events are set up even after a failed load.
            if (!success)
            {
                LogWriter.WriteErrorLog("MainViewModel() " + error);
            }

            // Reflects every stage, the registration key included. For example, data that loaded
            // fine with a key that did not gives false here.
            LoadedSuccesfully = success;

            // The four handlers wrap this class's handler methods. They are only created in this
            // constructor; none is attached to an event here.
            _importExportChangedEventHandler = new PropertyChangedEventHandler(ImportExportChanged);
            _newEmailChangedEventHandler = new PropertyChangedEventHandler(EmailChanged);
            _publicTalksLocalOpenPublicSpeakerSharingRequestEventHandler = new PropertyChangedEventHandler(PublicTalksLocalOpenPublicSpeakerSharingRequestEvent);
            _publicTalksLocalAwayPublicSpeakerSharingRequestEventHandler = new PropertyChangedEventHandler(PublicTalksAwayOpenPublicSpeakerSharingRequestEvent);

            // Created after loading so it gets the filled data object. Its changes go to
            // UpdateConnectorChanged.
            UpdateConnector = new UpdateConnector(JWSchedulerDataObject);
            UpdateConnector.PropertyChanged += UpdateConnectorChanged;

            // Runs whether or not loading succeeded, so the view models are created from whatever
            // the data object holds at this point.
            CreateViewModels();
            // Elapsed time is measured from the program start, not from this constructor. It is
            // formatted with STARTUP_LOG_TIME_FORMAT.
            _startupLog += MainWindow.StartupStopwatch.Elapsed.ToString(ProgramConstants.STARTUP_LOG_TIME_FORMAT) + ": ViewModels Created" + Environment.NewLine;

            // Both sharing connectors report to the one handler, SharingStatusChanged. They are
            // dereferenced directly, so both must have been created by the time the data object
            // loads.
            JWSchedulerDataObject.SharingConnector.PropertyChanged += SharingStatusChanged;
            JWSchedulerDataObject.SharingConnector1.PropertyChanged += SharingStatusChanged;

            // Hooked last, after every view model and handler exists. The rest of start-up waits
            // for the window's Loaded event, and closing, whether by the user or by the close
            // timer, goes through OnClose.
            Application.Current.MainWindow.Loaded += MainWindow_LoadedAsync;
            Application.Current.MainWindow.Closing += OnClose;
        }
        #endregion

        #region Data
        /// <summary>
        /// Assigned only in the constructor, because the setter is private.
        /// </summary>
        public JWSchedulerDataObject JWSchedulerDataObject { get; private set; }

        /// <summary>
        /// True when the program data loaded without errors (MainWindow_LoadedAsync only starts the program then)
        /// </summary>
        public bool LoadedSuccesfully { get; private set; }

        /// <summary>
        /// Checks for program updates (at start and after the password is entered); a found update opens the updates view
        /// </summary>
        public UpdateConnector UpdateConnector { get; private set; }

        /// <summary>
        /// Initialised empty, then replaced by the header at the start of the constructor.
        /// </summary>
        private string _startupLog = "";
        #endregion

        #region View models
        /// <summary>
        /// Private setters, so only this class assigns these view models. Until then each property
        /// is null.
        /// </summary>
        public WelcomeViewModel WelcomeViewModel { get; private set; }
        public CongregationViewModel CongregationViewModel { get; private set; }
        public CongregationOverviewViewModel CongregationOverviewViewModel { get; private set; }
        public CongregationCalendarViewModel CongregationCalendarViewModel { get; private set; }
        public CongregationInformationViewModel CongregationInformationViewModel { get; private set; }
        public CongregationSharingViewModel CongregationSharingViewModel { get; private set; }
        public CongregationSharingOverviewViewModel CongregationSharingOverviewViewModel { get; private set; }
        public CongregationSharingSharedPersonsViewModel CongregationSharingSharedPersonsViewModel { get; private set; }
        public CongregationSharingSharingLogsViewModel CongregationSharingSharingLogsViewModel { get; private set; }
        public CongregationSharingSharingProblemsViewModel CongregationSharingSharingProblemsViewModel { get; private set; }
        public InformationBoardViewModel InformationBoardViewModel { get; private set; }
        public CongregationEventsViewModel CongregationEventsViewModel { get; private set; }
        public CongregationFieldServiceReportViewModel CongregationFieldServiceReportViewModel { get; private set; }
        public CongregationFieldServiceReportCongregationViewModel CongregationFieldServiceReportCongregationViewModel { get; private set; }
        public CongregationFieldServiceReportJWorgViewModel CongregationFieldServiceReportJWorgViewModel { get; private set; }
        public CongregationFieldServiceReportPublishersViewModel CongregationFieldServiceReportPublishersViewModel { get; private set; }
        public GroupsAndFamiliesFieldServiceGroupsViewModel GroupsAndFamiliesFieldServiceGroupsViewModel { get; private set; }
        public GroupsAndFamiliesOtherGroupsViewModel GroupsAndFamiliesOtherGroupsViewModel { get; private set; }
        public GroupsAndFamiliesFamiliesViewModel GroupsAndFamiliesFamiliesViewModel { get; private set; }
        public CircuitsCongregationsAndSpeakersViewModel CircuitsCongregationsAndSpeakersViewModel { get; private set; }
        public CircuitsAndLocationsViewModel CircuitsAndLocationsViewModel { get; private set; }
        public PublicSpeakerSharingViewModel PublicSpeakerSharingViewModel { get; private set; }
        public PublicSpeakerSharingCongregationsViewModel PublicSpeakerSharingCongregationsViewModel { get; private set; }
        public MeetingAttendanceViewModel MeetingAttendanceViewModel { get; private set; }
        public TerritoriesViewModels.TerritoriesViewModel TerritoriesViewModel { get; private set; }
        public TerritoriesListViewModel TerritoriesListViewModel { get; private set; }
        public TerritoriesListAndMapViewModel TerritoriesListAndMapViewModel { get; private set; }
        public TerritoriesMasterMapViewModel TerritoriesMasterMapViewModel { get; private set; }
        public TerritoriesCampaignsViewModel TerritoriesCampaignsViewModel { get; private set; }
        public TerritoriesSettingsViewModel TerritoriesSettingsViewModel { get; private set; }
        public LiteratureViewModel LiteratureViewModel { get; private set; }
        public CongregationResponsibilitiesViewModel CongregationResponsibilitiesViewModel { get; private set; }
        public ImportExportViewModel ImportExportViewModel { get; private set; }
        public BackupRestoreViewModel BackupRestoreViewModel { get; private set; }
        public PersonsViewModel PersonsViewModel { get; private set; }
        public ScheduleViewModel ScheduleViewModel { get; private set; }
        public CLMViewModel CLMViewModel { get; private set; }
        public LocalNeedsViewModel LocalNeedsViewModel { get; private set; }
        public PublicTalksLocalViewModel PublicTalksLocalViewModel { get; private set; }
        public PublicTalksAwayViewModel PublicTalksAwayViewModel { get; private set; }
        public PublicTalksCombinedViewModel PublicTalksCombinedViewModel { get; private set; }
        public DutiesScheduleViewModel DutiesScheduleViewModel { get; private set; }
        public CleaningScheduleViewModel CleaningScheduleViewModel { get; private set; }
        public MaintenanceViewModel MaintenanceViewModel { get; private set; }
        public GardenCareViewModel GardenCareViewModel { get; private set; }
        public FieldServiceScheduleViewModel FieldServiceScheduleViewModel { get; private set; }
        public PublicWitnessingViewModel PublicWitnessingViewModel { get; private set; }
        public COVisitScheduleViewModel COVisitScheduleViewModel { get; private set; }
        public PrintingViewModel PrintingViewModel { get; private set; }
        public SaveAndPrintViewModel SaveAndPrintViewModel { get; private set; }
        public EmailViewModel EmailViewModel { get; private set; }
        public AppViewModel AppViewModel { get; private set; }
        public AppSendDataViewModel AppSendDataViewModel { get; private set; }
        public AppReceiveDataViewModel AppReceiveDataViewModel { get; private set; }
        public AppPersonsViewModel AppPersonsViewModel { get; private set; }
        public AppDevicesViewModel AppDevicesViewModel { get; private set; }
        public AppSettingsViewModel AppSettingsViewModel { get; private set; }
        public AppLogsViewModel AppLogsViewModel { get; private set; }
        public HelpViewModel HelpViewModel { get; private set; }
        public HelpRequestPersonalViewModel HelpRequestPersonalViewModel { get; private set; }
        public HelpOfferPersonalViewModel HelpOfferPersonalViewModel { get; private set; }
        public HelpVideosViewModel HelpVideosViewModel { get; private set; }
        public HelpTestimonialsViewModel HelpTestimonialsViewModel { get; private set; }
        public MeViewModel MeViewModel { get; private set; }
        public TasksViewModel TasksViewModel { get; private set; }
        public TasksUserViewModel TasksUserViewModel { get; private set; }
        public TasksAutomaticViewModel TasksAutomaticViewModel { get; private set; }
        public RegistrationViewModel RegistrationViewModel { get; private set; }
        public SettingsViewModel SettingsViewModel { get; private set; }
        public UpdatesViewModel UpdatesViewModel { get; private set; }

        /// <summary>
        /// These view models are created by field initializers without the data object, before the
        /// constructor body runs. Being get-only, they are never replaced.
        /// </summary>
        public GettingStartedViewModel GettingStartedViewModel { get; } = new GettingStartedViewModel();
        public GroupsAndFamiliesViewModel GroupsAndFamiliesViewModel { get; } = new GroupsAndFamiliesViewModel();
        public LiteratureRequestsViewModel LiteratureRequestsViewModel { get; } = new LiteratureRequestsViewModel();
        public LiteratureItemsViewModel LiteratureItemsViewModel { get; } = new LiteratureItemsViewModel();
        public TerritoriesViewModels.TerritoryInformationViewModel TerritoryInformationViewModel { get; } = new TerritoriesViewModels.TerritoryInformationViewModel();
        public TerritoryAddressesViewModel TerritoryAddressesViewModel { get; } = new TerritoryAddressesViewModel();
        public TerritoryAssignmentsViewModel TerritoryAssignmentsViewModel { get; } = new TerritoryAssignmentsViewModel();
        public TerritoriesViewModels.TerritoryMapViewModel TerritoryMapViewModel { get; } = new TerritoriesViewModels.TerritoryMapViewModel();
        public MeViewAlertsViewModel MeViewAlertsViewModel { get; } = new MeViewAlertsViewModel();

        /// <summary>
        /// The person tabs (information, emergency, spiritual, assign, publisher record) all show the persons view model;
        /// SelectedPersonsView says which tab is shown.
        /// </summary>
        public PersonsViewModel PersonsInformationViewModel => PersonsViewModel;
        /// <summary>
        /// Each of these is a getter returning PersonsViewModel, so all tabs share one instance and
        /// follow it if PersonsViewModel is reassigned. They are null while it is null.
        /// </summary>
        public PersonsViewModel PersonsEmergencyViewModel => PersonsViewModel;
        public PersonsViewModel PersonsSpiritualViewModel => PersonsViewModel;
        public PersonsViewModel PersonsAssignViewModel => PersonsViewModel;
        public PersonsViewModel PersonsPublisherRecordViewModel => PersonsViewModel;

        /// <summary>
        /// The public witnessing schedule and carts are the two sub views of the public witnessing view model.
        /// </summary>
        public PublicWitnessingViewModel PublicWitnessingScheduleViewModel => PublicWitnessingViewModel;
        /// <summary>
        /// Returns the same instance as PublicWitnessingScheduleViewModel, just as the person tabs
        /// share one view model.
        /// </summary>
        public PublicWitnessingViewModel PublicWitnessingCartsViewModel => PublicWitnessingViewModel;
        #endregion

        #region Selected views
        /// <summary>
        /// Most areas have an object field holding the view model on show and an enum field naming
        /// the chosen sub view. The two are separate fields, and nothing here keeps them in step.
        /// </summary>
        private object _selectedViewModel;
        private MainViews _selectedMainView;
        private object _selectedCongregationViewModel;
        private object _selectedCongregationSharingViewModel;
        private CongregationSharingViews _selectedCongregationSharingView;
        private object _selectedCongregationFieldServiceReportViewModel;
        private CongregationFieldServiceReportViews _selectedCongregationFieldServiceReportView;
        private object _selectedGroupsAndFamiliesViewModel;
        private GroupsAndFamiliesViews _selectedGroupsAndFamiliesView;
        private object _selectedLiteratureViewModel;
        private LiteratureViews _selectedLiteratureView;
        private object _selectedPersonsViewModel;
        private PersonsViews _selectedPersonsView;
        private object _selectedPublicWitnessingViewModel;
        private PublicWitnessingViews _selectedPublicWitnessingView;
        private object _selectedTasksViewModel;
        private TasksViews _selectedTasksView;
        private TerritoriesMainViews _selectedTerritoriesView;
        private object _selectedTerritorySubViewModel;
        private TerritorySubViews _selectedTerritorySubView;
        private string _mainHeading;

        public object SelectedViewModel
        {
            get { return _selectedViewModel; }
            set
            {
                // Equals(object, object) is true for two nulls and otherwise calls the stored
                // value's Equals. Assigning the view model already shown therefore raises no
                // change event.
                if (!Equals(_selectedViewModel, value))
                {
                    _selectedViewModel = value;
                    RaisePropertyChanged("SelectedViewModel");
                }
            }
        }

        public MainViews SelectedMainView
        {
            get { return _selectedMainView; }
            set
            {
                // Enum values are boxed for Equals and compare equal when the values match, so
                // choosing the current main view again raises nothing.
                if (!Equals(_selectedMainView, value))
                {
                    _selectedMainView = value;
                    RaisePropertyChanged("SelectedMainView");
                }
            }
        }

        public object SelectedCongregationViewModel
        {
            get { return _selectedCongregationViewModel; }
            set
            {
                if (!Equals(_selectedCongregationViewModel, value))
                {
                    _selectedCongregationViewModel = value;
                    RaisePropertyChanged("SelectedCongregationViewModel");
                }
            }
        }

        public object SelectedCongregationSharingViewModel
        {
            get { return _selectedCongregationSharingViewModel; }
            set
            {
                if (!Equals(_selectedCongregationSharingViewModel, value))
                {
                    _selectedCongregationSharingViewModel = value;
                    RaisePropertyChanged("SelectedCongregationSharingViewModel");
                }
            }
        }

        /// <summary>
        /// The sharing area's enum is set apart from SelectedCongregationSharingViewModel. A caller
        /// that changes the sub view has to set both itself.
        /// </summary>
        public CongregationSharingViews SelectedCongregationSharingView
        {
            get { return _selectedCongregationSharingView; }
            set
            {
                if (!Equals(_selectedCongregationSharingView, value))
                {
                    _selectedCongregationSharingView = value;
                    RaisePropertyChanged("SelectedCongregationSharingView");
                }
            }
        }

        public object SelectedCongregationFieldServiceReportViewModel
        {
            get { return _selectedCongregationFieldServiceReportViewModel; }
            set
            {
                if (!Equals(_selectedCongregationFieldServiceReportViewModel, value))
                {
                    _selectedCongregationFieldServiceReportViewModel = value;
                    RaisePropertyChanged("SelectedCongregationFieldServiceReportViewModel");
                }
            }
        }

        public CongregationFieldServiceReportViews SelectedCongregationFieldServiceReportView
        {
            get { return _selectedCongregationFieldServiceReportView; }
            set
            {
                if (!Equals(_selectedCongregationFieldServiceReportView, value))
                {
                    _selectedCongregationFieldServiceReportView = value;
                    RaisePropertyChanged("SelectedCongregationFieldServiceReportView");
                }
            }
        }

        public object SelectedGroupsAndFamiliesViewModel
        {
            get { return _selectedGroupsAndFamiliesViewModel; }
            set
            {
                if (!Equals(_selectedGroupsAndFamiliesViewModel, value))
                {
                    _selectedGroupsAndFamiliesViewModel = value;
                    RaisePropertyChanged("SelectedGroupsAndFamiliesViewModel");
                }
            }
        }

        public GroupsAndFamiliesViews SelectedGroupsAndFamiliesView
        {
            get { return _selectedGroupsAndFamiliesView; }
            set
            {
                if (!Equals(_selectedGroupsAndFamiliesView, value))
                {
                    _selectedGroupsAndFamiliesView = value;
                    RaisePropertyChanged("SelectedGroupsAndFamiliesView");
                }
            }
        }

        public object SelectedLiteratureViewModel
        {
            get { return _selectedLiteratureViewModel; }
            set
            {
                if (!Equals(_selectedLiteratureViewModel, value))
                {
                    _selectedLiteratureViewModel = value;
                    RaisePropertyChanged("SelectedLiteratureViewModel");
                }
            }
        }

        public LiteratureViews SelectedLiteratureView
        {
            get { return _selectedLiteratureView; }
            set
            {
                if (!Equals(_selectedLiteratureView, value))
                {
                    _selectedLiteratureView = value;
                    RaisePropertyChanged("SelectedLiteratureView");
                }
            }
        }

        public object SelectedPersonsViewModel
        {
            get { return _selectedPersonsViewModel; }
            set
            {
                if (!Equals(_selectedPersonsViewModel, value))
                {
                    _selectedPersonsViewModel = value;
                    RaisePropertyChanged("SelectedPersonsViewModel");
                }
            }
        }

        public PersonsViews SelectedPersonsView
        {
            get { return _selectedPersonsView; }
            set
            {
                if (!Equals(_selectedPersonsView, value))
                {
                    _selectedPersonsView = value;
                    RaisePropertyChanged("SelectedPersonsView");
                }
            }
        }

        public object SelectedPublicWitnessingViewModel
        {
            get { return _selectedPublicWitnessingViewModel; }
            set
            {
                if (!Equals(_selectedPublicWitnessingViewModel, value))
                {
                    _selectedPublicWitnessingViewModel = value;
                    RaisePropertyChanged("SelectedPublicWitnessingViewModel");
                }
            }
        }

        public PublicWitnessingViews SelectedPublicWitnessingView
        {
            get { return _selectedPublicWitnessingView; }
            set
            {
                if (!Equals(_selectedPublicWitnessingView, value))
                {
                    _selectedPublicWitnessingView = value;
                    RaisePropertyChanged("SelectedPublicWitnessingView");
                }
            }
        }

        public object SelectedTasksViewModel
        {
            get { return _selectedTasksViewModel; }
            set
            {
                if (!Equals(_selectedTasksViewModel, value))
                {
                    _selectedTasksViewModel = value;
                    RaisePropertyChanged("SelectedTasksViewModel");
                }
            }
        }

        public TasksViews SelectedTasksView
        {
            get { return _selectedTasksView; }
            set
            {
                if (!Equals(_selectedTasksView, value))
                {
                    _selectedTasksView = value;
                    RaisePropertyChanged("SelectedTasksView");
                }
            }
        }

        /// <summary>
        /// The territories area has only an enum for its main view here, with no object field
        /// beside it. Its sub views have their own object and enum pair below.
        /// </summary>
        public TerritoriesMainViews SelectedTerritoriesView
        {
            get { return _selectedTerritoriesView; }
            set
            {
                if (!Equals(_selectedTerritoriesView, value))
                {
                    _selectedTerritoriesView = value;
                    RaisePropertyChanged("SelectedTerritoriesView");
                }
            }
        }

        /// <summary>
        /// The territory sub view's content lives here, while the territory view model properties
        /// created at field initialisation supply the instances.
        /// </summary>
        public object SelectedTerritorySubViewModel
        {
            get { return _selectedTerritorySubViewModel; }
            set
            {
                if (!Equals(_selectedTerritorySubViewModel, value))
                {
                    _selectedTerritorySubViewModel = value;
                    RaisePropertyChanged("SelectedTerritorySubViewModel");
                }
            }
        }

        public TerritorySubViews SelectedTerritorySubView
        {
            get { return _selectedTerritorySubView; }
            set
            {
                if (!Equals(_selectedTerritorySubView, value))
                {
                    _selectedTerritorySubView = value;
                    RaisePropertyChanged("SelectedTerritorySubView");
                }
            }
        }

        public string MainHeading
        {
            get { return _mainHeading; }
            set
            {
                // Strings compare by value, so setting the same heading text again raises no
                // change event.
                if (!Equals(_mainHeading, value))
                {
                    _mainHeading = value;
                    RaisePropertyChanged("MainHeading");
                }
            }
        }
        #endregion

        #region Quick step, dialogs
        private bool _isProcessingQuickStep;
        /// <summary>
        /// True while a quick step (dialog, e-mails, printing) is being prepared
        /// </summary>
        public bool IsProcessingQuickStep
        {
            get { return _isProcessingQuickStep; }
            set
            {
                // The same guard as the selected view properties: no event when the flag is set to
                // its current value.
                if (!Equals(_isProcessingQuickStep, value))
                {
                    _isProcessingQuickStep = value;
                    RaisePropertyChanged("IsProcessingQuickStep");
                }
            }
        }

        private QuickStepOptions _quickStepOption;
        /// <summary>
        /// Whether the quick step dialog asks for a month, a range of months or weeks
        /// </summary>
        public QuickStepOptions QuickStepOption
        {
            get { return _quickStepOption; }
            set
            {
                if (!Equals(_quickStepOption, value))
                {
                    _quickStepOption = value;
                    RaisePropertyChanged("QuickStepOption");
                }
            }
        }

        private Month _quickStepSelectedMonth;
        /// <summary>
        /// The month chosen in the quick step dialog; choosing one fills QuickStepWeeks
        /// </summary>
        public Month QuickStepSelectedMonth
        {
            get { return _quickStepSelectedMonth; }
            set
            {
                if (!Equals(_quickStepSelectedMonth, value))
                {
                    _quickStepSelectedMonth = value;
                    RaisePropertyChanged("QuickStepSelectedMonth");
                    // Runs only when the month actually changes, after its change event. Month is
                    // compared with its own Equals, which is reference equality unless Month
                    // overrides it, so a different Month object for the same month still refills
                    // QuickStepWeeks.
                    SetQuickStepWeeks();
                }
            }
        }

        private Month _quickStepSelectedStartMonth;
        /// <summary>
        /// Start and end month are stored independently; neither setter checks that the start comes
        /// before the end.
        /// </summary>
        public Month QuickStepSelectedStartMonth
        {
            get { return _quickStepSelectedStartMonth; }
            set
            {
                if (!Equals(_quickStepSelectedStartMonth, value))
                {
                    _quickStepSelectedStartMonth = value;
                    RaisePropertyChanged("QuickStepSelectedStartMonth");
                }
            }
        }

        private Month _quickStepSelectedEndMonth;
        public Month QuickStepSelectedEndMonth
        {
            get { return _quickStepSelectedEndMonth; }
            set
            {
                if (!Equals(_quickStepSelectedEndMonth, value))
                {
                    _quickStepSelectedEndMonth = value;
                    RaisePropertyChanged("QuickStepSelectedEndMonth");
                }
            }
        }

        private int _quickStepSelectedPublicTalkEmailType;
        /// <summary>
        /// A plain int, not an enum. The setter puts no range on it and raises only when the number
        /// changes.
        /// </summary>
        public int QuickStepSelectedPublicTalkEmailType
        {
            get { return _quickStepSelectedPublicTalkEmailType; }
            set
            {
                if (!Equals(_quickStepSelectedPublicTalkEmailType, value))
                {
                    _quickStepSelectedPublicTalkEmailType = value;
                    RaisePropertyChanged("QuickStepSelectedPublicTalkEmailType");
                }
            }
        }

        private int _quickStepSelectedQuickStepCLMReminderType;
        /// <summary>
        /// Another plain int choice, with the same change-only notification as
        /// QuickStepSelectedPublicTalkEmailType.
        /// </summary>
        public int QuickStepSelectedQuickStepCLMReminderType
        {
            get { return _quickStepSelectedQuickStepCLMReminderType; }
            set
            {
                if (!Equals(_quickStepSelectedQuickStepCLMReminderType, value))
                {
                    _quickStepSelectedQuickStepCLMReminderType = value;
                    RaisePropertyChanged("QuickStepSelectedQuickStepCLMReminderType");
                }
            }
        }

        private bool _quickStepCopyYourPublicTalkCoordinator;
        /// <summary>
        /// This flag and QuickStepCopyTheirPublicTalkCoordinator are independent, so both, either
        /// or neither can be on.
        /// </summary>
        public bool QuickStepCopyYourPublicTalkCoordinator
        {
            get { return _quickStepCopyYourPublicTalkCoordinator; }
            set
            {
                if (!Equals(_quickStepCopyYourPublicTalkCoordinator, value))
                {
                    _quickStepCopyYourPublicTalkCoordinator = value;
                    RaisePropertyChanged("QuickStepCopyYourPublicTalkCoordinator");
                }
            }
        }

        private bool _quickStepCopyTheirPublicTalkCoordinator;
        public bool QuickStepCopyTheirPublicTalkCoordinator
        {
            get { return _quickStepCopyTheirPublicTalkCoordinator; }
            set
            {
                if (!Equals(_quickStepCopyTheirPublicTalkCoordinator, value))
                {
                    _quickStepCopyTheirPublicTalkCoordinator = value;
                    RaisePropertyChanged("QuickStepCopyTheirPublicTalkCoordinator");
                }
            }
        }

        private bool _quickStepEmergencyContactListCondensed;
        /// <summary>
        /// A plain flag that starts false, like every bool field here that no initializer sets.
        /// </summary>
        public bool QuickStepEmergencyContactListCondensed
        {
            get { return _quickStepEmergencyContactListCondensed; }
            set
            {
                if (!Equals(_quickStepEmergencyContactListCondensed, value))
                {
                    _quickStepEmergencyContactListCondensed = value;
                    RaisePropertyChanged("QuickStepEmergencyContactListCondensed");
                }
            }
        }

        private bool _isProcessingOpenCongregation;
        /// <summary>
        /// Starts false and raises a change event only when it flips.
        /// </summary>
        public bool IsProcessingOpenCongregation
        {
            get { return _isProcessingOpenCongregation; }
            set
            {
                if (!Equals(_isProcessingOpenCongregation, value))
                {
                    _isProcessingOpenCongregation = value;
                    RaisePropertyChanged("IsProcessingOpenCongregation");
                }
            }
        }

        private bool _alsoDeleteFromSharing;
        /// <summary>
        /// Chosen in the delete congregation dialog: also delete the congregation from the sharing server
        /// </summary>
        public bool AlsoDeleteFromSharing
        {
            // Starts false and stays at whatever was last set, since no code here clears it.
            get { return _alsoDeleteFromSharing; }
            set
            {
                if (!Equals(_alsoDeleteFromSharing, value))
                {
                    _alsoDeleteFromSharing = value;
                    RaisePropertyChanged("AlsoDeleteFromSharing");
                }
            }
        }

        /// <summary>
        /// AlsoDisableApp starts false and is stored apart from AlsoDeleteFromSharing, so either
        /// can be chosen alone.
        /// </summary>
        private bool _alsoDisableApp;
        /// <summary>
        /// Chosen in the delete congregation dialog: also disable the publisher app
        /// </summary>
        public bool AlsoDisableApp
        {
            get { return _alsoDisableApp; }
            set
            {
                if (!Equals(_alsoDisableApp, value))
                {
                    _alsoDisableApp = value;
                    RaisePropertyChanged("AlsoDisableApp");
                }
            }
        }

        private string _closingViewMessage;
        /// <summary>
        /// What the closing window shows while the program saves and closes
        /// </summary>
        public string ClosingViewMessage
        {
            get { return _closingViewMessage; }
            set
            {
                // Strings compare by value, so repeating the same message raises nothing.
                if (!Equals(_closingViewMessage, value))
                {
                    _closingViewMessage = value;
                    RaisePropertyChanged("ClosingViewMessage");
                }
            }
        }

        private EmailAttachment _selectedEmailAttachment;
        /// <summary>
        /// Held on its own; nothing here ties it to an item of EmailAttachments or clears it when
        /// that collection changes.
        /// </summary>
        public EmailAttachment SelectedEmailAttachment
        {
            get { return _selectedEmailAttachment; }
            set
            {
                if (!Equals(_selectedEmailAttachment, value))
                {
                    _selectedEmailAttachment = value;
                    RaisePropertyChanged("SelectedEmailAttachment");
                }
            }
        }

        private string _password;
        /// <summary>
        /// The program password typed in to unlock the program
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                // String comparison by value, so only a different text raises Password's change
                // event.
                if (!Equals(_password, value))
                {
                    _password = value;
                    RaisePropertyChanged("Password");
                }
            }
        }

        private string _betaProblemsFoundText;
        /// <summary>
        /// Null until first set, like the other string fields here that have no initializer.
        /// </summary>
        public string BetaProblemsFoundText
        {
            get { return _betaProblemsFoundText; }
            set
            {
                if (!Equals(_betaProblemsFoundText, value))
                {
                    _betaProblemsFoundText = value;
                    RaisePropertyChanged("BetaProblemsFoundText");
                }
            }
        }

        private string _betaCommentsText;
        public string BetaCommentsText
        {
            get { return _betaCommentsText; }
            set
            {
                if (!Equals(_betaCommentsText, value))
                {
                    _betaCommentsText = value;
                    RaisePropertyChanged("BetaCommentsText");
                }
            }
        }

        private string _firstName;
        /// <summary>
        /// Plain bound strings, separate from the settings e-mail that the constructor's
        /// registration key check uses.
        /// </summary>
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (!Equals(_firstName, value))
                {
                    _firstName = value;
                    RaisePropertyChanged("FirstName");
                }
            }
        }

        private string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                if (!Equals(_email, value))
                {
                    _email = value;
                    RaisePropertyChanged("Email");
                }
            }
        }

        /// <summary>
        /// The months offered in the quick step dialog
        /// </summary>
        public ObservableCollection<Month> QuickStepMonthsList { get; } = new ObservableCollection<Month>();

        /// <summary>
        /// The midweek meeting weeks of QuickStepSelectedMonth (SetQuickStepWeeks)
        /// </summary>
        public ObservableCollection<Week> QuickStepWeeks { get; } = new ObservableCollection<Week>();

        /// <summary>
        /// Files attached to the e-mail being written
        /// </summary>
        public ObservableCollection<EmailAttachment> EmailAttachments { get; } = new ObservableCollection<EmailAttachment>();
        #endregion

        #region Navigation history
        /// <summary>
        /// The last views visited (UpdateNavigationHistory keeps at most five)
        /// </summary>
        public List<AllViews> NavigationHistory { get; } = new List<AllViews>();

        private int navigationIndex;
        #endregion

        #region Event handlers
        private PropertyChangedEventHandler _importExportChangedEventHandler;
        private PropertyChangedEventHandler _newEmailChangedEventHandler;
        private PropertyChangedEventHandler _publicTalksLocalOpenPublicSpeakerSharingRequestEventHandler;
        private PropertyChangedEventHandler _publicTalksLocalAwayPublicSpeakerSharingRequestEventHandler;
        #endregion

        #region Inactivity and closing
        /// <summary>
        /// Neither timer is created in the constructor. Both must exist and have their Tick
        /// handlers attached before MainWindow_PreviewMouseDown runs, because it reads
        /// _closeTimer.IsEnabled.
        /// </summary>
        private DispatcherTimer _inactivityTimer;
        private DispatcherTimer _closeTimer;
        /// <summary>
        /// Counts inactivity timer ticks since the last click. MainWindow_PreviewMouseDown sets it
        /// back to 0.
        /// </summary>
        private int _inactiveMinutes;
        private int _closeWarningSecondsLeft;

        /// <summary>
        /// True when the program closes itself after inactivity (OnClose then asks nothing)
        /// </summary>
        private bool _autoClose;

        /// <summary>
        /// Seconds left before the program closes itself after inactivity (0 when no close is pending)
        /// </summary>
        public int CloseWarningSecondsLeft
        {
            get { return _closeWarningSecondsLeft; }
            set
            {
                // Compared with != so an unchanged value raises nothing. During a countdown the
                // value changes, and raises an event, on every tick.
                if (_closeWarningSecondsLeft != value)
                {
                    _closeWarningSecondsLeft = value;
                    RaisePropertyChanged("CloseWarningSecondsLeft");
                }
            }
        }

        /// <summary>
        /// Ticks every minute: after INACTIVITY_CLOSE_MINUTES minutes without a mouse click the close warning starts
        /// </summary>
        private void InactivityTimerTick(object sender, EventArgs e)
        {
            // Incremented before the comparison, so the warning starts on the tick that makes the
            // count reach INACTIVITY_CLOSE_MINUTES. With a value of 30, that is the 30th tick
            // since the last click.
            _inactiveMinutes++;

            if (_inactiveMinutes >= ProgramConstants.INACTIVITY_CLOSE_MINUTES)
            {
                // The minute timer stops while the warning runs. MainWindow_PreviewMouseDown
                // starts it again if the warning is cancelled.
                _inactivityTimer.Stop();
                // The countdown is set before the close timer starts, so the first second tick
                // counts down from CLOSE_WARNING_SECONDS.
                CloseWarningSecondsLeft = ProgramConstants.CLOSE_WARNING_SECONDS;
                _closeTimer.Start();
            }
        }

        /// <summary>
        /// Ticks every second during the close warning; closes the program when the warning runs out
        /// </summary>
        private void CloseTimerTick(object sender, EventArgs e)
        {
            // Goes through the property, so each second raises a change event. Starting from 60,
            // the 60th tick brings it to 0.
            CloseWarningSecondsLeft--;

            // Using <= rather than == also ends a countdown that started at 0 or below. With a
            // start of 0, the first tick gives -1 and closes.
            if (CloseWarningSecondsLeft <= 0)
            {
                // The timer is stopped before Close, so no further tick can call Close again while
                // the window is closing.
                _closeTimer.Stop();
                // Set before Close because Close raises Closing, which is hooked to OnClose, and
                // OnClose reads this flag.
                _autoClose = true;
                Application.Current.MainWindow.Close();
            }
        }

        /// <summary>
        /// Any mouse click in the main window is activity: restarts the inactivity count and stops a pending close
        /// </summary>
        private void MainWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every click resets the minute count, whether or not a close warning is running.
            _inactiveMinutes = 0;

            // IsEnabled is true only between the warning's start and its end or cancellation, so a
            // click at any other time just resets the count.
            if (_closeTimer.IsEnabled)
            {
                _closeTimer.Stop();
                // Setting 0 marks that no close is pending.
                CloseWarningSecondsLeft = 0;
                // The minute count is already 0, so after a cancelled warning the full inactivity
                // period starts over.
                _inactivityTimer.Start();
            }
        }
        #endregion
    }
}
