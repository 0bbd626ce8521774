/*
 * Declares the state of the application's central data object. It holds one property-changed
 * handler per kind of record, the file writer and reader, three dispatcher timers and three int
 * counters, and one saving flag per data set. It also holds the selection and status fields and
 * the connectors for licensing, sharing, the app, public speaker sharing and diagnostics. Most
 * members are fields. The properties are plain auto-properties, which raise no change notification
 * when set, plus ImportProgressText, which does, and ArchitecturesInstalledText, which is computed
 * on each read.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using JW_Scheduler.DataConnection;
using JW_Scheduler.Models;
using JW_Scheduler.UI_Objects;
using JW_Scheduler.UI_Objects.Enums;
using MicroMvvm;
using Microsoft.WindowsAPICodePack.Shell;
using Newtonsoft.Json;
using Newtonsoft.Json.Schema;
using Newtonsoft.Json.Serialization;
using RandomNameGeneratorLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Threading;
using ThinkGeo.Core;

namespace JW_Scheduler.Models
{
    #region DataObject
    /// <summary>
    /// Represents a single application
    /// </summary>
    public partial class JWSchedulerDataObject : ObservableObject
    {
        #region Constructor
        /// <summary>
        /// One delegate per kind of record is kept in a readonly field, which can be assigned only
        /// during construction. An event handler is removed with -= only by a delegate equal to the
        /// one added, so detaching a handler from a record needs this same instance rather than a
        /// new lambda.
        /// </summary>
        private readonly PropertyChangedEventHandler _congregationChangedEventHandler;
        private readonly PropertyChangedEventHandler _congregationAppChangedEventHandler;
        private readonly PropertyChangedEventHandler _congregationScheduleChangedEventHandler;
        private readonly PropertyChangedEventHandler _congregationTerritoryChangedEventHandler;
        private readonly PropertyChangedEventHandler _congregationEventChangedEventHandler;
        private readonly PropertyChangedEventHandler _congregationAnnouncementChangedEventHandler;
        private readonly PropertyChangedEventHandler _congregationDocumentChangedEventHandler;
        private readonly PropertyChangedEventHandler _fieldServiceGroupChangedEventHandler;
        private readonly PropertyChangedEventHandler _otherGroupChangedEventHandler;
        private readonly PropertyChangedEventHandler _familyChangedEventHandler;
        private readonly PropertyChangedEventHandler _circuitChangedEventHandler;
        private readonly PropertyChangedEventHandler _publicSpeakerCongregationChangedEventHandler;
        private readonly PropertyChangedEventHandler _publicSpeakerChangedEventHandler;
        private readonly PropertyChangedEventHandler _publicSpeakerRequestChangedEventHandler;
        private readonly PropertyChangedEventHandler _congregationFieldServiceReportChangedEventHandler;
        private readonly PropertyChangedEventHandler _meetingAttendanceRecordChangedEventHandler;
        private readonly PropertyChangedEventHandler _literatureRequestChangedEventHandler;
        private readonly PropertyChangedEventHandler _literatureItemChangedEventHandler;
        private readonly PropertyChangedEventHandler _personChangedEventHandler;
        private readonly PropertyChangedEventHandler _unavailablePeriodChangedEventHandler;
        private readonly PropertyChangedEventHandler _emergencyContactChangedEventHandler;
        private readonly PropertyChangedEventHandler _publisherReportChangedEventHandler;
        private readonly PropertyChangedEventHandler _cLMScheduleChangedEventHandler;
        private readonly PropertyChangedEventHandler _cLMAssignmentChangedEventHandler;
        private readonly PropertyChangedEventHandler _localNeedChangedEventHandler;
        private readonly PropertyChangedEventHandler _weekendMeetingScheduleChangedEventHandler;
        private readonly PropertyChangedEventHandler _assignmentChangedEventHandler;
        private readonly PropertyChangedEventHandler _dutiesChangedEventHandler;
        private readonly PropertyChangedEventHandler _fieldServiceLocationChangedEventHandler;
        private readonly PropertyChangedEventHandler _fieldServiceMeetingChangedEventHandler;
        private readonly PropertyChangedEventHandler _fieldServiceTemplateChangedEventHandler;
        private readonly PropertyChangedEventHandler _publicWitnessingLocationChangedEventHandler;
        private readonly PropertyChangedEventHandler _publicWitnessingReservationChangedEventHandler;
        private readonly PropertyChangedEventHandler _publicWitnessingTemplateChangedEventHandler;
        private readonly PropertyChangedEventHandler _maintenanceTaskChangedEventHandler;
        private readonly PropertyChangedEventHandler _maintenanceTaskCategoryChangedEventHandler;
        private readonly PropertyChangedEventHandler _cOVisitActivityChangedEventHandler;
        private readonly PropertyChangedEventHandler _territoryChangedEventHandler;
        private readonly PropertyChangedEventHandler _territoryAddressChangedEventHandler;
        private readonly PropertyChangedEventHandler _territoryAddressApartmentChangedEventHandler;
        private readonly PropertyChangedEventHandler _territoryAssignmentChangedEventHandler;
        private readonly PropertyChangedEventHandler _territoryCampaignChangedEventHandler;
        private readonly PropertyChangedEventHandler _territoryLabelChangedEventHandler;
        private readonly PropertyChangedEventHandler _territoryAreaChangedEventHandler;
        private readonly PropertyChangedEventHandler _territoryCategoryChangedEventHandler;
        private readonly PropertyChangedEventHandler _emailTemplateChangedEventHandler;
        private readonly PropertyChangedEventHandler _taskUserChangedEventHandler;
        private readonly PropertyChangedEventHandler _taskAutomaticChangedEventHandler;
        private readonly PropertyChangedEventHandler _dataTimestampsChangedEventHandler;
        private readonly PropertyChangedEventHandler _settingsChangedEventHandler;
        private readonly PropertyChangedEventHandler _userAccessChangedEventHandler;
        /// <summary>
        /// Public readonly fields: other code can use the writer and reader but cannot replace them
        /// after construction.
        /// </summary>
        public readonly FileWriter FileWriter;
        public readonly FileReader FileReader;
        /// <summary>
        /// A DispatcherTimer raises Tick on its dispatcher's thread, not on a pool thread, so a
        /// long-running tick handler delays everything else queued on that dispatcher.
        /// </summary>
        private readonly DispatcherTimer _saveDataTimer;
        private readonly DispatcherTimer _sendCongregationSharingDataTimer;
        private readonly DispatcherTimer _sendPublicSpeakerSharingDataTimer;


        #endregion

        #region Backing Fields
        /// <summary>
        /// These start at 0 with each new instance, so counts kept in them do not carry over from
        /// one run of the program to the next.
        /// </summary>
        private int _saveDataCounter = 0;
        private int _sendSharedDataSeconds = 0;
        private int _sendPublicSpeakerSharingDataSeconds = 0;
        private string _importProgressText;

        /// <summary>
        /// One flag per data set, each false for a new instance, so no data set counts as being
        /// saved until code sets its flag.
        /// </summary>
        private bool _savingSettings = false;
        private bool _savingCongregation = false;
        private bool _savingCongregationApp = false;
        private bool _savingCongregationSchedule = false;
        private bool _savingCongregationTerritory = false;
        private bool _savingCongregationEvents = false;
        private bool _savingCongregationAnnouncements = false;
        private bool _savingCongregationDocuments = false;
        private bool _savingCongregationFieldServiceReports = false;
        private bool _savingFieldServiceGroups = false;
        private bool _savingOtherGroups = false;
        private bool _savingFamilies = false;
        private bool _savingMeetingAttendanceRecords = false;
        private bool _savingLiteratureRequests = false;
        private bool _savingLiteratureItems = false;
        private bool _savingCircuits = false;
        private bool _savingPublicSpeakerCongregations = false;
        private bool _savingPublicSpeakers = false;
        private bool _savingPublicSpeakerRequests = false;
        private bool _savingPersons = false;
        private bool _savingUnavailablePeriods = false;
        private bool _savingEmergencyContacts = false;
        private bool _savingPublisherReports = false;
        private bool _savingCLMSchedules = false;
        private bool _savingCLMAssignments = false;
        private bool _savingLocalNeeds = false;
        private bool _savingWeekendMeetingSchedules = false;
        private bool _savingAssignments = false;
        private bool _savingDuties = false;
        private bool _savingFieldServiceLocations = false;
        private bool _savingFieldServiceMeetings = false;
        private bool _savingFieldServiceTemplates = false;
        private bool _savingPublicWitnessingLocations = false;
        private bool _savingPublicWitnessingReservations = false;
        private bool _savingPublicWitnessingTemplates = false;
        private bool _savingMaintenanceTasks = false;
        private bool _savingMaintenanceTaskCategories = false;
        private bool _savingCOVisitActivities = false;
        private bool _savingTerritories = false;
        private bool _savingTerritoryAddresses = false;
        private bool _savingTerritoryLabels = false;
        private bool _savingTerritoryAddressApartments = false;
        private bool _savingTerritoryAssignments = false;
        private bool _savingTerritoryCampaigns = false;
        private bool _savingTerritoryAreas = false;
        private bool _savingTerritoryCategories = false;
        private bool _savingDevices = false;
        private bool _savingEmailTemplates = false;
        private bool _savingTasksUser = false;
        private bool _savingTasksAutomatic = false;
        private bool _savingDataTimestamps = false;
        private bool _savingEmailLog = false;
        private bool _savingUserAccess = false;
        private bool _savingAppDataToSend = false;
        private bool _savingMapsToDelete = false;
        private double _waitingProgressPercent;

        private string _sharingSyncProgressTextMain;
        private string _sharingSyncProgressTextSecondary;

        private int _selectedCircuitIndex;
        private PublicSpeakerCongregation _selectedPublicSpeakerCongregation;
        private int _selectedGroupIndex;
        private int _selectedPersonFilter;
        private int _selectedAssignFilter;
        /// <summary>
        /// EmailToPersonsFilter casts SelectedEmailToPersonsFilter to EmailToPersonsFilterTypes and
        /// returns an empty list for any value outside the five cases it handles, so an unknown
        /// selection shows no persons rather than all of them.
        /// </summary>
        private int _selectedEmailToPersonsFilter;
        private int _selectedEmailToAssignFilter;
        private Tip _selectedTip;
        /// <summary>
        /// These are three separate flags rather than one state value, so any combination of them
        /// can be set at once, and keeping them consistent is left to the code that sets them.
        /// </summary>
        private bool _passwordValid;
        private bool _passwordWaiting;
        private bool _passwordIncorrect;
        private bool _versionInformationEnglishSelected;
        /// <summary>
        /// These flags are independent, so a program update, a build update and a beta update can
        /// all be flagged at the same time.
        /// </summary>
        private bool _programUpdateAvailable;
        private bool _buildUpdateAvailable;
        private bool _betaUpdateAvailable;
        #endregion

        /// <summary>
        /// Plain auto-properties: setting them raises no PropertyChanged, unlike
        /// ImportProgressText, so a binding shows only the value it read when it last refreshed.
        /// </summary>
        public bool HasSharedDataToSend { get; set; }

        public bool HasPublicSpeakerSharingDataToSend { get; set; }

        public bool IsLoadingCLMSchedules { get; set; }

        public string ImportProgressText
        {
            get
            {
                return _importProgressText;
            }
            set
            {
                // The setter compares before assigning, so PropertyChanged is raised only on a
                // real change. String inequality compares contents, so setting the same text twice
                // notifies once.
                if (_importProgressText != value)
                {
                    _importProgressText = value;
                    RaisePropertyChanged(nameof(ImportProgressText));
                }
            }
        }

        public bool PublishersSendToApp { get; set; }
        public bool PublicWitnessingScheduleSendToApp { get; set; }

        public string ArchitecturesInstalledText
        {
            get
            {
                // Reports the bitness of the running process, not of Windows: a 32-bit process on
                // 64-bit Windows gets false from Is64BitProcess and shows "(32 bit)".
                if (!Environment.Is64BitProcess)
                {
                    return "(32 bit)";
                }
                else
                {
                    return "(64 bit)";
                }
            }
        }

        #region Licensing
        /// <summary>
        /// A public field that is not readonly, so other code can replace the connector.
        /// RefreshRegistrationKeyAsync calls GetRegistrationKeyAsync on whatever instance it holds
        /// at that moment.
        /// </summary>
        public LicenseServerConnector LicenseServerConnector;
        /// <summary>
        /// Same type as the result RefreshRegistrationKeyAsync records in
        /// RefreshRegistrationKeyResult for each answer it gets, KeyNotFound and Error included,
        /// before acting on it.
        /// </summary>
        private GetRegistrationKeyResultTypes _refreshRegistrationKeyResult;
        /// <summary>
        /// When the server does not find the key, RefreshRegistrationKeyAsync sets the registration
        /// key's expiry to FreeTrialExpiryDate.
        /// </summary>
        private DateTime _freeTrialExpiryDate;
        #endregion

        #region Sharing
        /// <summary>
        /// Two connector fields of different types, SharingConnector and SharingConnector1, each
        /// holding its own instance.
        /// </summary>
        private SharingConnector _sharingConnector;

        private JW_Scheduler.DataConnection.SharingConnector1 _sharingConnector1;

        private bool _initialSharingConnectCompleted;
        #endregion

        #region App Sharing
        private AppConnector _appConnector;

        private AppDataToReceiveTypes _selectedAppDataToReceiveType;
        #endregion

        #region Public Speaker Sharing
        private PublicSpeakerSharingConnector _publicSpeakerSharingConnector;
        /// <summary>
        /// Two separate warnings, one about requests and one about congregations, so either can be
        /// shown without the other.
        /// </summary>
        private bool _showPublicSpeakerSharingRequestsWarning;
        private bool _showPublicSpeakerSharingCongregationsWarning;

        /// <summary>
        /// Stays null until assigned, because no initializer creates the list.
        /// </summary>
        private List<AutomaticBackup> _automaticBackups;
        #endregion

        #region Diagnostics
        private DiagnosticsConnector _diagnosticsReportSender;
        private string _feedbackSelectedCountryCode;
        #endregion
    }
    #endregion
}
