/*
 * Builds a JWSchedulerDataObject in a fixed order. It caches one PropertyChanged handler delegate
 * per entity type, binds a file writer and reader to this instance, and starts a ten-second save
 * timer. It then ensures the data folders exist, creates the message and task collections with
 * their change handlers attached, and starts two one-second timers for sending shared data. All
 * three timers are DispatcherTimers, so their Tick handlers run on the dispatcher of the thread
 * that runs this constructor.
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
        //constructor
        /// <summary>
        /// Initialises a new object of this type
        /// </summary>
        public JWSchedulerDataObject()
        {
            // Each field keeps a delegate bound to this instance, so later subscribe and
            // unsubscribe calls on child objects can pass the same stored delegate instead of
            // converting the method group again each time.
            _congregationChangedEventHandler = Congregation_PropertyChanged;
            _congregationAppChangedEventHandler = CongregationApp_PropertyChanged;
            _congregationScheduleChangedEventHandler = CongregationSchedule_PropertyChanged;
            _congregationTerritoryChangedEventHandler = CongregationTerritory_PropertyChanged;
            _congregationEventChangedEventHandler = CongregationEvent_PropertyChanged;
            _congregationAnnouncementChangedEventHandler = CongregationAnnouncement_PropertyChanged;
            _congregationDocumentChangedEventHandler = CongregationDocument_PropertyChanged;
            _fieldServiceGroupChangedEventHandler = FieldServiceGroup_PropertyChanged;
            _otherGroupChangedEventHandler = OtherGroup_PropertyChanged;
            _familyChangedEventHandler = Family_PropertyChanged;
            _circuitChangedEventHandler = Circuit_PropertyChanged;
            _publicSpeakerCongregationChangedEventHandler = PublicSpeakerCongregation_PropertyChanged;
            _publicSpeakerChangedEventHandler = PublicSpeaker_PropertyChanged;
            _publicSpeakerRequestChangedEventHandler = PublicSpeakerRequest_PropertyChanged;
            _congregationFieldServiceReportChangedEventHandler = CongregationFieldServiceReport_PropertyChanged;
            _meetingAttendanceRecordChangedEventHandler = MeetingAttendanceRecord_PropertyChanged;
            _literatureRequestChangedEventHandler = LiteratureRequest_PropertyChanged;
            _literatureItemChangedEventHandler = LiteratureItem_PropertyChanged;
            _personChangedEventHandler = Person_PropertyChanged;
            _unavailablePeriodChangedEventHandler = UnavailablePeriod_PropertyChanged;
            _emergencyContactChangedEventHandler = EmergencyContact_PropertyChanged;
            _publisherReportChangedEventHandler = PublisherReport_PropertyChanged;
            _cLMScheduleChangedEventHandler = CLMSchedule_PropertyChanged;
            _cLMAssignmentChangedEventHandler = CLMAssignment_PropertyChanged;
            _localNeedChangedEventHandler = LocalNeed_PropertyChanged;
            _weekendMeetingScheduleChangedEventHandler = WeekendMeetingSchedule_PropertyChanged;
            _assignmentChangedEventHandler = Assignment_PropertyChanged;
            _dutiesChangedEventHandler = Duties_PropertyChanged;
            _fieldServiceLocationChangedEventHandler = FieldServiceLocation_PropertyChanged;
            _fieldServiceMeetingChangedEventHandler = FieldServiceMeeting_PropertyChanged;
            _fieldServiceTemplateChangedEventHandler = FieldServiceTemplate_PropertyChanged;
            _publicWitnessingLocationChangedEventHandler = PublicWitnessingLocation_PropertyChanged;
            _publicWitnessingReservationChangedEventHandler = PublicWitnessingReservation_PropertyChanged;
            _publicWitnessingTemplateChangedEventHandler = PublicWitnessingTemplate_PropertyChanged;
            _maintenanceTaskChangedEventHandler = MaintenanceTask_PropertyChanged;
            _maintenanceTaskCategoryChangedEventHandler = MaintenanceTaskCategory_PropertyChanged;
            _cOVisitActivityChangedEventHandler = CircuitOverseerVisitActivity_PropertyChanged;
            _territoryChangedEventHandler = Territory_PropertyChanged;
            _territoryAddressChangedEventHandler = TerritoryAddress_PropertyChanged;
            _territoryAddressApartmentChangedEventHandler = TerritoryAddressApartment_PropertyChanged;
            _territoryAssignmentChangedEventHandler = TerritoryAssignment_PropertyChanged;
            _territoryCampaignChangedEventHandler = TerritoryCampaign_PropertyChanged;
            _territoryLabelChangedEventHandler = TerritoryLabel_PropertyChanged;
            _territoryAreaChangedEventHandler = TerritoryArea_PropertyChanged;
            _territoryCategoryChangedEventHandler = TerritoryCategory_PropertyChanged;
            _emailTemplateChangedEventHandler = EmailTemplate_PropertyChanged;
            _taskUserChangedEventHandler = TaskUser_PropertyChanged;
            _taskAutomaticChangedEventHandler = TaskAutomatic_PropertyChanged;
            _dataTimestampsChangedEventHandler = DataTimestamps_PropertyChanged;
            _settingsChangedEventHandler = Settings_PropertyChanged;
            _userAccessChangedEventHandler = UserAccess_PropertyChanged;

            // Both helpers receive this object, so they work against its state. They must exist
            // before the CreateFoldersIfNotExisting call below, which goes through FileWriter and
            // would throw a NullReferenceException if it ran first.
            FileWriter = new FileWriter(this);
            FileReader = new FileReader(this);

            // Setting IsEnabled in the initializer starts the timer before Tick is attached on the
            // next statement. No tick is lost, because ticks are queued on this thread's
            // dispatcher and cannot run until this constructor returns and the dispatcher pumps.
            _saveDataTimer = new DispatcherTimer(DispatcherPriority.Render)
            {
                IsEnabled = true,
                Interval = TimeSpan.FromSeconds(10d)
            };
            // With a ten-second interval, SaveDataTimer_Tick runs at most about six times a
            // minute. It runs later than that if the dispatcher is busy with work of higher
            // priority than Render.
            _saveDataTimer.Tick += SaveDataTimer_Tick;

            // The folders are created here, after the writer exists but before any collection is
            // built, so the target directories are in place by the time anything writes to them.
            FileWriter.CreateFoldersIfNotExisting();
            // need to ensure the following are initialised before data is loaded from the file:
            MessageCollection = new ObservableCollectionAdj<Message>();
            // The handler is attached right after the collection is created, so every item added
            // afterwards, including items added while loading from file, raises CollectionChanged
            // into it. The same pattern repeats for the three task collections that follow.
            MessageCollection.CollectionChanged += MessageCollection_CollectionChanged;
            TaskCollection = new ObservableCollectionAdj<QueueTask>();
            TaskCollection.CollectionChanged += TaskCollection_CollectionChanged;
            TaskResultHistoryCollection = new ObservableCollectionAdj<TaskResultHistory>();
            TaskResultHistoryCollection.CollectionChanged += TaskResultHistoryCollection_CollectionChanged;
            TaskTimedOutCollection = new ObservableCollectionAdj<TaskTimedOut>();
            TaskTimedOutCollection.CollectionChanged += TaskTimedOutCollection_CollectionChanged;
            // This timer ticks every second, ten times as often as the save timer. Like the save
            // timer, it is enabled before its handler is attached, and the same dispatcher-queue
            // reasoning applies.
            _sendCongregationSharingDataTimer = new DispatcherTimer(DispatcherPriority.Render)
            {
                IsEnabled = true,
                Interval = TimeSpan.FromSeconds(1d)
            };
            // SendSharedDataTimer_Tick is the handler for the congregation sharing timer. Its name
            // differs from the field's, so search for this method name when tracing the
            // congregation send path.
            _sendCongregationSharingDataTimer.Tick += SendSharedDataTimer_Tick;

            // This is a separate timer with its own one-second interval, so public speaker data is
            // sent on its own schedule. Stopping or changing the congregation sharing timer does
            // not affect it.
            _sendPublicSpeakerSharingDataTimer = new DispatcherTimer(DispatcherPriority.Render)
            {
                IsEnabled = true,
                Interval = TimeSpan.FromSeconds(1d)
            };
            // This is the last subscription. Once the constructor returns, the dispatcher can
            // start delivering ticks from all three timers.
            _sendPublicSpeakerSharingDataTimer.Tick += SendPublicSpeakerSharingDataTimer_Tick;
        }
        #endregion
    }
    #endregion
}
