/*
 * Keeps one long timestamp per data category and reports each change through RaisePropertyChanged;
 * every setter skips both the write and the notification when the value is unchanged. UpdateAll
 * reads the UTC clock once and turns it into a yyyyMMddHHmmss number. It then passes that number
 * down a fixed chain of assignments, where each property copies the one set just before it.
 * TerritoryAddressOrApartmentTimestamp is the exception and gets its own Unix-millisecond value at
 * the end. ResetAll runs the same chain with 0, including that property, so every value returns to
 * the default of a new instance. Because each step reads its predecessor, the order of the
 * assignments is what gives every chained property the same value.
 */
using MicroMvvm;
using Newtonsoft.Json;
using System;
using JW_Scheduler;

namespace JW_Scheduler.Models
{
    public class DataTimestamps : ObservableObject
    {
        /// <summary>
        /// Backing field. Like every field in this class, it holds 0 until a setter, UpdateAll or
        /// ResetAll writes it.
        /// </summary>
        private long _congregationTimestamp;
        /// <summary>
        /// Final link of both the UpdateAll and ResetAll chains. It copies CongregationAppTimestamp
        /// and nothing reads it afterwards, so it only matches the rest once every earlier copy has
        /// run.
        /// </summary>
        public long CongregationTimestamp
        {
            get
            {
                return _congregationTimestamp;
            }
            set
            {
                // Returns without a write or a notification when the value is unchanged, so
                // assigning the same timestamp twice raises nothing; every property below follows
                // this pattern.
                if (_congregationTimestamp != value)
                {
                    _congregationTimestamp = value;
                    // The name is a string literal, not nameof, so it has to be edited by hand
                    // together with the property; otherwise the notification goes out under a name
                    // no longer used.
                    RaisePropertyChanged("CongregationTimestamp");
                }
            }
        }

        private long _congregationAppTimestamp;
        /// <summary>
        /// Copies CongregationScheduleTimestamp in both chains and is read next to fill
        /// CongregationTimestamp, the last assignment.
        /// </summary>
        public long CongregationAppTimestamp
        {
            get
            {
                return _congregationAppTimestamp;
            }
            set
            {
                if (_congregationAppTimestamp != value)
                {
                    _congregationAppTimestamp = value;
                    RaisePropertyChanged("CongregationAppTimestamp");
                }
            }
        }

        private long _congregationScheduleTimestamp;
        /// <summary>
        /// Filled from CongregationTerritoryTimestamp and passed on to CongregationAppTimestamp in
        /// both UpdateAll and ResetAll.
        /// </summary>
        public long CongregationScheduleTimestamp
        {
            get
            {
                return _congregationScheduleTimestamp;
            }
            set
            {
                if (_congregationScheduleTimestamp != value)
                {
                    _congregationScheduleTimestamp = value;
                    RaisePropertyChanged("CongregationScheduleTimestamp");
                }
            }
        }
        private long _congregationTerritoryTimestamp;
        /// <summary>
        /// Takes its value from CongregationAnnouncementsTimestamp and hands it to
        /// CongregationScheduleTimestamp in both chains.
        /// </summary>
        public long CongregationTerritoryTimestamp
        {
            get
            {
                return _congregationTerritoryTimestamp;
            }
            set
            {
                if (_congregationTerritoryTimestamp != value)
                {
                    _congregationTerritoryTimestamp = value;
                    RaisePropertyChanged("CongregationTerritoryTimestamp");
                }
            }
        }

        private long _congregationAnnouncementsTimestamp;
        /// <summary>
        /// Copies CongregationDocumentsTimestamp and is the source for
        /// CongregationTerritoryTimestamp in both methods.
        /// </summary>
        public long CongregationAnnouncementsTimestamp
        {
            get
            {
                return _congregationAnnouncementsTimestamp;
            }
            set
            {
                if (_congregationAnnouncementsTimestamp != value)
                {
                    _congregationAnnouncementsTimestamp = value;
                    RaisePropertyChanged("CongregationAnnouncementsTimestamp");
                }
            }
        }

        private long _congregationDocumentsTimestamp;
        /// <summary>
        /// Set from CongregationEventsTimestamp and read next to fill
        /// CongregationAnnouncementsTimestamp.
        /// </summary>
        public long CongregationDocumentsTimestamp
        {
            get
            {
                return _congregationDocumentsTimestamp;
            }
            set
            {
                if (_congregationDocumentsTimestamp != value)
                {
                    _congregationDocumentsTimestamp = value;
                    RaisePropertyChanged("CongregationDocumentsTimestamp");
                }
            }
        }

        private long _congregationEventsTimestamp;
        /// <summary>
        /// Copies CongregationFieldServiceReportsTimestamp and feeds CongregationDocumentsTimestamp
        /// in both chains.
        /// </summary>
        public long CongregationEventsTimestamp
        {
            get
            {
                return _congregationEventsTimestamp;
            }
            set
            {
                if (_congregationEventsTimestamp != value)
                {
                    _congregationEventsTimestamp = value;
                    RaisePropertyChanged("CongregationEventsTimestamp");
                }
            }
        }

        private long _congregationFieldServiceReportsTimestamp;
        /// <summary>
        /// Takes FieldServiceGroupsTimestamp's value and passes it to CongregationEventsTimestamp.
        /// </summary>
        public long CongregationFieldServiceReportsTimestamp
        {
            get
            {
                return _congregationFieldServiceReportsTimestamp;
            }
            set
            {
                if (_congregationFieldServiceReportsTimestamp != value)
                {
                    _congregationFieldServiceReportsTimestamp = value;
                    RaisePropertyChanged("CongregationFieldServiceReportsTimestamp");
                }
            }
        }

        private long _fieldServiceGroupsTimestamp;
        /// <summary>
        /// Copies OtherGroupsTimestamp and is the source for
        /// CongregationFieldServiceReportsTimestamp, the first of the Congregation-prefixed run at
        /// the end of both chains.
        /// </summary>
        public long FieldServiceGroupsTimestamp
        {
            get
            {
                return _fieldServiceGroupsTimestamp;
            }
            set
            {
                if (_fieldServiceGroupsTimestamp != value)
                {
                    _fieldServiceGroupsTimestamp = value;
                    RaisePropertyChanged("FieldServiceGroupsTimestamp");
                }
            }
        }

        private long _otherGroupsTimestamp;
        /// <summary>
        /// Filled from FamiliesTimestamp and read next to set FieldServiceGroupsTimestamp.
        /// </summary>
        public long OtherGroupsTimestamp
        {
            get
            {
                return _otherGroupsTimestamp;
            }
            set
            {
                if (_otherGroupsTimestamp != value)
                {
                    _otherGroupsTimestamp = value;
                    RaisePropertyChanged("OtherGroupsTimestamp");
                }
            }
        }

        private long _familiesTimestamp;
        /// <summary>
        /// Copies CircuitsTimestamp and feeds OtherGroupsTimestamp in both UpdateAll and ResetAll.
        /// </summary>
        public long FamiliesTimestamp
        {
            get
            {
                return _familiesTimestamp;
            }
            set
            {
                if (_familiesTimestamp != value)
                {
                    _familiesTimestamp = value;
                    RaisePropertyChanged("FamiliesTimestamp");
                }
            }
        }

        private long _meetingAttendanceRecordsTimestamp;
        /// <summary>
        /// Its place in the chains differs from its place in the declarations: it copies
        /// LiteratureRequestsTimestamp and feeds PublicSpeakerSharingIncomingRequestsTimestamp.
        /// </summary>
        public long MeetingAttendanceRecordsTimestamp
        {
            get
            {
                return _meetingAttendanceRecordsTimestamp;
            }
            set
            {
                if (_meetingAttendanceRecordsTimestamp != value)
                {
                    _meetingAttendanceRecordsTimestamp = value;
                    RaisePropertyChanged("MeetingAttendanceRecordsTimestamp");
                }
            }
        }

        private long _circuitsTimestamp;
        /// <summary>
        /// Copies PublicSpeakerCongregationsTimestamp and is the source for FamiliesTimestamp.
        /// </summary>
        public long CircuitsTimestamp
        {
            get
            {
                return _circuitsTimestamp;
            }
            set
            {
                if (_circuitsTimestamp != value)
                {
                    _circuitsTimestamp = value;
                    RaisePropertyChanged("CircuitsTimestamp");
                }
            }
        }

        private long _publicSpeakerCongregationsTimestamp;
        /// <summary>
        /// Last of the public-speaker run in both chains. It takes PublicSpeakersTimestamp's value
        /// and hands it to CircuitsTimestamp.
        /// </summary>
        public long PublicSpeakerCongregationsTimestamp
        {
            get
            {
                return _publicSpeakerCongregationsTimestamp;
            }
            set
            {
                if (_publicSpeakerCongregationsTimestamp != value)
                {
                    _publicSpeakerCongregationsTimestamp = value;
                    RaisePropertyChanged("PublicSpeakerCongregationsTimestamp");
                }
            }
        }

        private long _publicSpeakersTimestamp;
        /// <summary>
        /// Filled from PublicSpeakerRequestsTimestamp and read next to set
        /// PublicSpeakerCongregationsTimestamp.
        /// </summary>
        public long PublicSpeakersTimestamp
        {
            get
            {
                return _publicSpeakersTimestamp;
            }
            set
            {
                if (_publicSpeakersTimestamp != value)
                {
                    _publicSpeakersTimestamp = value;
                    RaisePropertyChanged("PublicSpeakersTimestamp");
                }
            }
        }

        private long _publicSpeakerRequestsTimestamp;
        /// <summary>
        /// Copies PublicSpeakerSharingCongregationsAndSpeakersTimestamp and feeds
        /// PublicSpeakersTimestamp.
        /// </summary>
        public long PublicSpeakerRequestsTimestamp
        {
            get
            {
                return _publicSpeakerRequestsTimestamp;
            }
            set
            {
                if (_publicSpeakerRequestsTimestamp != value)
                {
                    _publicSpeakerRequestsTimestamp = value;
                    RaisePropertyChanged("PublicSpeakerRequestsTimestamp");
                }
            }
        }

        private long _publicSpeakerSharingCongregationsAndSpeakersTimestamp;
        /// <summary>
        /// Takes its value from PublicSpeakerSharingIncomingRequestsTimestamp and passes it to
        /// PublicSpeakerRequestsTimestamp.
        /// </summary>
        public long PublicSpeakerSharingCongregationsAndSpeakersTimestamp
        {
            get
            {
                return _publicSpeakerSharingCongregationsAndSpeakersTimestamp;
            }
            set
            {
                if (_publicSpeakerSharingCongregationsAndSpeakersTimestamp != value)
                {
                    _publicSpeakerSharingCongregationsAndSpeakersTimestamp = value;
                    RaisePropertyChanged("PublicSpeakerSharingCongregationsAndSpeakersTimestamp");
                }
            }
        }

        private long _publicSpeakerSharingIncomingRequestsTimestamp;
        /// <summary>
        /// First of the public-speaker run in both chains. It copies
        /// MeetingAttendanceRecordsTimestamp and feeds
        /// PublicSpeakerSharingCongregationsAndSpeakersTimestamp.
        /// </summary>
        public long PublicSpeakerSharingIncomingRequestsTimestamp
        {
            get
            {
                return _publicSpeakerSharingIncomingRequestsTimestamp;
            }
            set
            {
                if (_publicSpeakerSharingIncomingRequestsTimestamp != value)
                {
                    _publicSpeakerSharingIncomingRequestsTimestamp = value;
                    RaisePropertyChanged("PublicSpeakerSharingIncomingRequestsTimestamp");
                }
            }
        }

        private long _literatureRequestsTimestamp;
        /// <summary>
        /// Copies LiteratureItemsTimestamp and is the source for MeetingAttendanceRecordsTimestamp.
        /// </summary>
        public long LiteratureRequestsTimestamp
        {
            get
            {
                return _literatureRequestsTimestamp;
            }
            set
            {
                if (_literatureRequestsTimestamp != value)
                {
                    _literatureRequestsTimestamp = value;
                    RaisePropertyChanged("LiteratureRequestsTimestamp");
                }
            }
        }

        private long _literatureItemsTimestamp;
        /// <summary>
        /// Filled from PersonsTimestamp and read next to set LiteratureRequestsTimestamp.
        /// </summary>
        public long LiteratureItemsTimestamp
        {
            get
            {
                return _literatureItemsTimestamp;
            }
            set
            {
                if (_literatureItemsTimestamp != value)
                {
                    _literatureItemsTimestamp = value;
                    RaisePropertyChanged("LiteratureItemsTimestamp");
                }
            }
        }

        private long _personsTimestamp;
        /// <summary>
        /// Takes UnavailablePeriodsTimestamp's value and hands it to LiteratureItemsTimestamp in
        /// both methods.
        /// </summary>
        public long PersonsTimestamp
        {
            get
            {
                return _personsTimestamp;
            }
            set
            {
                if (_personsTimestamp != value)
                {
                    _personsTimestamp = value;
                    RaisePropertyChanged("PersonsTimestamp");
                }
            }
        }

        private long _unavailablePeriodsTimestamp;
        /// <summary>
        /// Copies EmergencyContactsTimestamp and feeds PersonsTimestamp.
        /// </summary>
        public long UnavailablePeriodsTimestamp
        {
            get
            {
                return _unavailablePeriodsTimestamp;
            }
            set
            {
                if (_unavailablePeriodsTimestamp != value)
                {
                    _unavailablePeriodsTimestamp = value;
                    RaisePropertyChanged("UnavailablePeriodsTimestamp");
                }
            }
        }

        private long _emergencyContactsTimestamp;
        /// <summary>
        /// Set from PublisherReportsTimestamp and read next to fill UnavailablePeriodsTimestamp.
        /// </summary>
        public long EmergencyContactsTimestamp
        {
            get
            {
                return _emergencyContactsTimestamp;
            }
            set
            {
                if (_emergencyContactsTimestamp != value)
                {
                    _emergencyContactsTimestamp = value;
                    RaisePropertyChanged("EmergencyContactsTimestamp");
                }
            }
        }

        private long _publisherReportsTimestamp;
        /// <summary>
        /// Copies CLMSchedulesTimestamp and is the source for EmergencyContactsTimestamp.
        /// </summary>
        public long PublisherReportsTimestamp
        {
            get
            {
                return _publisherReportsTimestamp;
            }
            set
            {
                if (_publisherReportsTimestamp != value)
                {
                    _publisherReportsTimestamp = value;
                    RaisePropertyChanged("PublisherReportsTimestamp");
                }
            }
        }

        private long _cLMSchedulesTimestamp;
        /// <summary>
        /// Takes CLMAssignmentsTimestamp's value, so in the chains it comes after that property
        /// even though it is declared before it; it then feeds PublisherReportsTimestamp.
        /// </summary>
        public long CLMSchedulesTimestamp
        {
            get
            {
                return _cLMSchedulesTimestamp;
            }
            set
            {
                if (_cLMSchedulesTimestamp != value)
                {
                    _cLMSchedulesTimestamp = value;
                    RaisePropertyChanged("CLMSchedulesTimestamp");
                }
            }
        }

        private long _cLMAssignmentsTimestamp;
        /// <summary>
        /// Filled from LocalNeedsTimestamp and read next to set CLMSchedulesTimestamp.
        /// </summary>
        public long CLMAssignmentsTimestamp
        {
            get
            {
                return _cLMAssignmentsTimestamp;
            }
            set
            {
                if (_cLMAssignmentsTimestamp != value)
                {
                    _cLMAssignmentsTimestamp = value;
                    RaisePropertyChanged("CLMAssignmentsTimestamp");
                }
            }
        }

        private long _localNeedsTimestamp;
        /// <summary>
        /// Copies WeekendMeetingSchedulesTimestamp and passes it to CLMAssignmentsTimestamp.
        /// </summary>
        public long LocalNeedsTimestamp
        {
            get
            {
                return _localNeedsTimestamp;
            }
            set
            {
                if (_localNeedsTimestamp != value)
                {
                    _localNeedsTimestamp = value;
                    RaisePropertyChanged("LocalNeedsTimestamp");
                }
            }
        }

        private long _weekendMeetingSchedulesTimestamp;
        /// <summary>
        /// Takes AssignmentsPTTimestamp's value and is the source for LocalNeedsTimestamp.
        /// </summary>
        public long WeekendMeetingSchedulesTimestamp
        {
            get
            {
                return _weekendMeetingSchedulesTimestamp;
            }
            set
            {
                if (_weekendMeetingSchedulesTimestamp != value)
                {
                    _weekendMeetingSchedulesTimestamp = value;
                    RaisePropertyChanged("WeekendMeetingSchedulesTimestamp");
                }
            }
        }

        private long _assignmentsPTTimestamp;
        /// <summary>
        /// Copies AssignmentsWeekendTimestamp and feeds WeekendMeetingSchedulesTimestamp.
        /// </summary>
        public long AssignmentsPTTimestamp
        {
            get
            {
                return _assignmentsPTTimestamp;
            }
            set
            {
                if (_assignmentsPTTimestamp != value)
                {
                    _assignmentsPTTimestamp = value;
                    RaisePropertyChanged("AssignmentsPTTimestamp");
                }
            }
        }

        private long _assignmentsWeekendTimestamp;
        /// <summary>
        /// Filled from AssignmentsFieldServiceTimestamp and read next to set
        /// AssignmentsPTTimestamp.
        /// </summary>
        public long AssignmentsWeekendTimestamp
        {
            get
            {
                return _assignmentsWeekendTimestamp;
            }
            set
            {
                if (_assignmentsWeekendTimestamp != value)
                {
                    _assignmentsWeekendTimestamp = value;
                    RaisePropertyChanged("AssignmentsWeekendTimestamp");
                }
            }
        }

        private long _assignmentsFieldServiceTimestamp;
        /// <summary>
        /// Copies DutiesTimestamp and hands it to AssignmentsWeekendTimestamp.
        /// </summary>
        public long AssignmentsFieldServiceTimestamp
        {
            get
            {
                return _assignmentsFieldServiceTimestamp;
            }
            set
            {
                if (_assignmentsFieldServiceTimestamp != value)
                {
                    _assignmentsFieldServiceTimestamp = value;
                    RaisePropertyChanged("AssignmentsFieldServiceTimestamp");
                }
            }
        }

        private long _dutiesTimestamp;
        /// <summary>
        /// Takes MaintenanceTasksTimestamp's value and is the source for
        /// AssignmentsFieldServiceTimestamp.
        /// </summary>
        public long DutiesTimestamp
        {
            get
            {
                return _dutiesTimestamp;
            }
            set
            {
                if (_dutiesTimestamp != value)
                {
                    _dutiesTimestamp = value;
                    RaisePropertyChanged("DutiesTimestamp");
                }
            }
        }

        private long _fieldServiceLocationsTimestamp;
        /// <summary>
        /// Copies FieldServiceMeetingsTimestamp and feeds MaintenanceTaskCategoriesTimestamp.
        /// </summary>
        public long FieldServiceLocationsTimestamp
        {
            get
            {
                return _fieldServiceLocationsTimestamp;
            }
            set
            {
                if (_fieldServiceLocationsTimestamp != value)
                {
                    _fieldServiceLocationsTimestamp = value;
                    RaisePropertyChanged("FieldServiceLocationsTimestamp");
                }
            }
        }

        private long _fieldServiceMeetingsTimestamp;
        /// <summary>
        /// Filled from FieldServiceTemplatesTimestamp and read next to set
        /// FieldServiceLocationsTimestamp.
        /// </summary>
        public long FieldServiceMeetingsTimestamp
        {
            get
            {
                return _fieldServiceMeetingsTimestamp;
            }
            set
            {
                if (_fieldServiceMeetingsTimestamp != value)
                {
                    _fieldServiceMeetingsTimestamp = value;
                    RaisePropertyChanged("FieldServiceMeetingsTimestamp");
                }
            }
        }

        private long _fieldServiceTemplatesTimestamp;
        /// <summary>
        /// Copies PublicWitnessingLocationsTimestamp and passes it to
        /// FieldServiceMeetingsTimestamp.
        /// </summary>
        public long FieldServiceTemplatesTimestamp
        {
            get
            {
                return _fieldServiceTemplatesTimestamp;
            }
            set
            {
                if (_fieldServiceTemplatesTimestamp != value)
                {
                    _fieldServiceTemplatesTimestamp = value;
                    RaisePropertyChanged("FieldServiceTemplatesTimestamp");
                }
            }
        }

        private long _publicWitnessingLocationsTimestamp;
        /// <summary>
        /// Takes PublicWitnessingReservationsTimestamp's value and is the source for
        /// FieldServiceTemplatesTimestamp.
        /// </summary>
        public long PublicWitnessingLocationsTimestamp
        {
            get
            {
                return _publicWitnessingLocationsTimestamp;
            }
            set
            {
                if (_publicWitnessingLocationsTimestamp != value)
                {
                    _publicWitnessingLocationsTimestamp = value;
                    RaisePropertyChanged("PublicWitnessingLocationsTimestamp");
                }
            }
        }

        private long _publicWitnessingReservationsTimestamp;
        /// <summary>
        /// Copies PublicWitnessingTemplatesTimestamp and feeds PublicWitnessingLocationsTimestamp.
        /// </summary>
        public long PublicWitnessingReservationsTimestamp
        {
            get
            {
                return _publicWitnessingReservationsTimestamp;
            }
            set
            {
                if (_publicWitnessingReservationsTimestamp != value)
                {
                    _publicWitnessingReservationsTimestamp = value;
                    RaisePropertyChanged("PublicWitnessingReservationsTimestamp");
                }
            }
        }

        private long _publicWitnessingTemplatesTimestamp;
        /// <summary>
        /// Filled from COVisitActivitiesTimestamp and read next to set
        /// PublicWitnessingReservationsTimestamp.
        /// </summary>
        public long PublicWitnessingTemplatesTimestamp
        {
            get
            {
                return _publicWitnessingTemplatesTimestamp;
            }
            set
            {
                if (_publicWitnessingTemplatesTimestamp != value)
                {
                    _publicWitnessingTemplatesTimestamp = value;
                    RaisePropertyChanged("PublicWitnessingTemplatesTimestamp");
                }
            }
        }

        private long _maintenanceTasksTimestamp;
        /// <summary>
        /// Copies MaintenanceTaskCategoriesTimestamp, which the chain sets first, and is the source
        /// for DutiesTimestamp.
        /// </summary>
        public long MaintenanceTasksTimestamp
        {
            get
            {
                return _maintenanceTasksTimestamp;
            }
            set
            {
                if (_maintenanceTasksTimestamp != value)
                {
                    _maintenanceTasksTimestamp = value;
                    RaisePropertyChanged("MaintenanceTasksTimestamp");
                }
            }
        }

        private long _maintenanceTaskCategoriesTimestamp;
        /// <summary>
        /// Takes FieldServiceLocationsTimestamp's value and hands it to MaintenanceTasksTimestamp.
        /// </summary>
        public long MaintenanceTaskCategoriesTimestamp
        {
            get
            {
                return _maintenanceTaskCategoriesTimestamp;
            }
            set
            {
                if (_maintenanceTaskCategoriesTimestamp != value)
                {
                    _maintenanceTaskCategoriesTimestamp = value;
                    RaisePropertyChanged("MaintenanceTaskCategoriesTimestamp");
                }
            }
        }

        private long _cOVisitActivitiesTimestamp;
        /// <summary>
        /// Copies Territories1Timestamp and feeds PublicWitnessingTemplatesTimestamp.
        /// </summary>
        public long COVisitActivitiesTimestamp
        {
            get
            {
                return _cOVisitActivitiesTimestamp;
            }
            set
            {
                if (_cOVisitActivitiesTimestamp != value)
                {
                    _cOVisitActivitiesTimestamp = value;
                    RaisePropertyChanged("COVisitActivitiesTimestamp");
                }
            }
        }

        private long _territories1Timestamp;
        /// <summary>
        /// Last of the numbered territory properties in the chains. It copies Territories2Timestamp
        /// and is the source for COVisitActivitiesTimestamp.
        /// </summary>
        public long Territories1Timestamp
        {
            get
            {
                return _territories1Timestamp;
            }
            set
            {
                if (_territories1Timestamp != value)
                {
                    _territories1Timestamp = value;
                    RaisePropertyChanged("Territories1Timestamp");
                }
            }
        }

        private long _territories2Timestamp;
        /// <summary>
        /// Filled from Territories3Timestamp and read next to set Territories1Timestamp; the
        /// numbered properties run from 3 down to 1.
        /// </summary>
        public long Territories2Timestamp
        {
            get
            {
                return _territories2Timestamp;
            }
            set
            {
                if (_territories2Timestamp != value)
                {
                    _territories2Timestamp = value;
                    RaisePropertyChanged("Territories2Timestamp");
                }
            }
        }

        private long _territories3Timestamp;
        /// <summary>
        /// Copies TerritoryAddresses1Timestamp and feeds Territories2Timestamp.
        /// </summary>
        public long Territories3Timestamp
        {
            get
            {
                return _territories3Timestamp;
            }
            set
            {
                if (_territories3Timestamp != value)
                {
                    _territories3Timestamp = value;
                    RaisePropertyChanged("Territories3Timestamp");
                }
            }
        }

        private long _territoryAddresses1Timestamp;
        /// <summary>
        /// Takes TerritoryAddresses2Timestamp's value and is the source for Territories3Timestamp.
        /// </summary>
        public long TerritoryAddresses1Timestamp
        {
            get
            {
                return _territoryAddresses1Timestamp;
            }
            set
            {
                if (_territoryAddresses1Timestamp != value)
                {
                    _territoryAddresses1Timestamp = value;
                    RaisePropertyChanged("TerritoryAddresses1Timestamp");
                }
            }
        }

        private long _territoryAddresses2Timestamp;
        /// <summary>
        /// Copies TerritoryAddresses3Timestamp and passes it to TerritoryAddresses1Timestamp.
        /// </summary>
        public long TerritoryAddresses2Timestamp
        {
            get
            {
                return _territoryAddresses2Timestamp;
            }
            set
            {
                if (_territoryAddresses2Timestamp != value)
                {
                    _territoryAddresses2Timestamp = value;
                    RaisePropertyChanged("TerritoryAddresses2Timestamp");
                }
            }
        }

        private long _territoryAddresses3Timestamp;
        /// <summary>
        /// Filled from TerritoryAddressApartments1Timestamp and read next to set
        /// TerritoryAddresses2Timestamp.
        /// </summary>
        public long TerritoryAddresses3Timestamp
        {
            get
            {
                return _territoryAddresses3Timestamp;
            }
            set
            {
                if (_territoryAddresses3Timestamp != value)
                {
                    _territoryAddresses3Timestamp = value;
                    RaisePropertyChanged("TerritoryAddresses3Timestamp");
                }
            }
        }

        private long _territoryAddressApartments1Timestamp;
        /// <summary>
        /// Copies TerritoryAddressApartments2Timestamp and is the source for
        /// TerritoryAddresses3Timestamp.
        /// </summary>
        public long TerritoryAddressApartments1Timestamp
        {
            get
            {
                return _territoryAddressApartments1Timestamp;
            }
            set
            {
                if (_territoryAddressApartments1Timestamp != value)
                {
                    _territoryAddressApartments1Timestamp = value;
                    RaisePropertyChanged("TerritoryAddressApartments1Timestamp");
                }
            }
        }

        private long _territoryAddressApartments2Timestamp;
        /// <summary>
        /// Takes TerritoryAddressApartments3Timestamp's value and feeds
        /// TerritoryAddressApartments1Timestamp.
        /// </summary>
        public long TerritoryAddressApartments2Timestamp
        {
            get
            {
                return _territoryAddressApartments2Timestamp;
            }
            set
            {
                if (_territoryAddressApartments2Timestamp != value)
                {
                    _territoryAddressApartments2Timestamp = value;
                    RaisePropertyChanged("TerritoryAddressApartments2Timestamp");
                }
            }
        }

        private long _territoryAddressApartments3Timestamp;
        /// <summary>
        /// Its source depends on the method: UpdateAll copies TerritoryAssignmentsTimestamp, while
        /// ResetAll copies TerritoryAddressOrApartmentTimestamp. Either way it then feeds
        /// TerritoryAddressApartments2Timestamp.
        /// </summary>
        public long TerritoryAddressApartments3Timestamp
        {
            get
            {
                return _territoryAddressApartments3Timestamp;
            }
            set
            {
                if (_territoryAddressApartments3Timestamp != value)
                {
                    _territoryAddressApartments3Timestamp = value;
                    RaisePropertyChanged("TerritoryAddressApartments3Timestamp");
                }
            }

        }

        private long _territoryAddressOrApartmentTimestamp;
        /// <summary>
        /// The only property outside the UpdateAll chain. It gets milliseconds since the Unix epoch
        /// instead of the yyyyMMddHHmmss number, while ResetAll puts it inside the chain and zeroes
        /// it like the rest.
        /// </summary>
        public long TerritoryAddressOrApartmentTimestamp
        {
            get
            {
                return _territoryAddressOrApartmentTimestamp;
            }
            set
            {
                if (_territoryAddressOrApartmentTimestamp != value)
                {
                    _territoryAddressOrApartmentTimestamp = value;
                    RaisePropertyChanged("TerritoryAddressOrApartmentTimestamp");
                }
            }
        }

        private long _territoryAssignmentsTimestamp;
        /// <summary>
        /// Copies TerritoryCampaignsTimestamp. In UpdateAll it feeds
        /// TerritoryAddressApartments3Timestamp; in ResetAll it feeds
        /// TerritoryAddressOrApartmentTimestamp.
        /// </summary>
        public long TerritoryAssignmentsTimestamp
        {
            get
            {
                return _territoryAssignmentsTimestamp;
            }
            set
            {
                if (_territoryAssignmentsTimestamp != value)
                {
                    _territoryAssignmentsTimestamp = value;
                    RaisePropertyChanged("TerritoryAssignmentsTimestamp");
                }
            }
        }

        private long _territoryCampaignsTimestamp;
        /// <summary>
        /// Filled from TerritoryLabelsTimestamp and read next to set TerritoryAssignmentsTimestamp.
        /// </summary>
        public long TerritoryCampaignsTimestamp
        {
            get
            {
                return _territoryCampaignsTimestamp;
            }
            set
            {
                if (_territoryCampaignsTimestamp != value)
                {
                    _territoryCampaignsTimestamp = value;
                    RaisePropertyChanged("TerritoryCampaignsTimestamp");
                }
            }
        }
        private long _territoryCategoriesTimestamp;
        /// <summary>
        /// Copies DevicesTimestamp and is the source for TerritoryAreasTimestamp, so categories
        /// come before areas and labels in the chains.
        /// </summary>
        public long TerritoryCategoriesTimestamp
        {
            get
            {
                return _territoryCategoriesTimestamp;
            }
            set
            {
                if (_territoryCategoriesTimestamp != value)
                {
                    _territoryCategoriesTimestamp = value;
                    RaisePropertyChanged("TerritoryCategoriesTimestamp");
                }
            }
        }

        private long _territoryAreasTimestamp;
        /// <summary>
        /// Takes TerritoryCategoriesTimestamp's value and passes it to TerritoryLabelsTimestamp.
        /// </summary>
        public long TerritoryAreasTimestamp
        {
            get
            {
                return _territoryAreasTimestamp;
            }
            set
            {
                if (_territoryAreasTimestamp != value)
                {
                    _territoryAreasTimestamp = value;
                    RaisePropertyChanged("TerritoryAreasTimestamp");
                }
            }
        }

        private long _territoryLabelsTimestamp;
        /// <summary>
        /// Copies TerritoryAreasTimestamp and feeds TerritoryCampaignsTimestamp.
        /// </summary>
        public long TerritoryLabelsTimestamp
        {
            get
            {
                return _territoryLabelsTimestamp;
            }
            set
            {
                if (_territoryLabelsTimestamp != value)
                {
                    _territoryLabelsTimestamp = value;
                    RaisePropertyChanged("TerritoryLabelsTimestamp");
                }
            }
        }

        private long _devicesTimestamp;
        /// <summary>
        /// Filled from EmailTemplatesTimestamp and read next to set TerritoryCategoriesTimestamp.
        /// </summary>
        public long DevicesTimestamp
        {
            get
            {
                return _devicesTimestamp;
            }
            set
            {
                if (_devicesTimestamp != value)
                {
                    _devicesTimestamp = value;
                    RaisePropertyChanged("DevicesTimestamp");
                }
            }
        }
        private long _emailTemplatesTimestamp;
        /// <summary>
        /// Second link in both chains. It copies TasksUserTimestamp in UpdateAll, and in ResetAll
        /// it takes 0 from the same combined assignment.
        /// </summary>
        public long EmailTemplatesTimestamp
        {
            get
            {
                return _emailTemplatesTimestamp;
            }
            set
            {
                if (_emailTemplatesTimestamp != value)
                {
                    _emailTemplatesTimestamp = value;
                    RaisePropertyChanged("EmailTemplatesTimestamp");
                }
            }
        }

        private long _tasksUserTimestamp;
        /// <summary>
        /// Head of the UpdateAll chain and the only property that receives the digit-packed clock
        /// reading directly; every other chained property copies it, directly or through others.
        /// </summary>
        public long TasksUserTimestamp
        {
            get
            {
                return _tasksUserTimestamp;
            }
            set
            {
                if (_tasksUserTimestamp != value)
                {
                    _tasksUserTimestamp = value;
                    RaisePropertyChanged("TasksUserTimestamp");
                }
            }
        }

        /// <summary>
        /// Stamps every property with the current time. The first property gets the clock reading,
        /// each later line copies the property set on the line before it, and one property gets its
        /// own clock reading at the end.
        /// </summary>
        public void UpdateAll()
        {
            // Formats UTC now as yyyyMMddHHmmss and parses it into a 14-digit long whose numeric
            // order follows time order; a moment at 14:07:09 UTC ends in the digits 140709. The
            // resolution is one second, so two calls within the same second produce equal values
            // and the setters raise nothing on the second call.
            TasksUserTimestamp = long.Parse(DateTime.UtcNow.ToString("yyyyMMddHHmmss"));
            // From here on, each line reads the property written on the line above, and this order
            // is what carries the single clock reading down the chain. Moving a line above its
            // source would copy that property's old value instead.
            EmailTemplatesTimestamp = TasksUserTimestamp;
            DevicesTimestamp = EmailTemplatesTimestamp;
            TerritoryCategoriesTimestamp = DevicesTimestamp;
            TerritoryAreasTimestamp = TerritoryCategoriesTimestamp;
            TerritoryLabelsTimestamp = TerritoryAreasTimestamp;
            TerritoryCampaignsTimestamp = TerritoryLabelsTimestamp;
            TerritoryAssignmentsTimestamp = TerritoryCampaignsTimestamp;
            // TerritoryAddressOrApartmentTimestamp is skipped at this point in the chain;
            // TerritoryAddressApartments3Timestamp copies TerritoryAssignmentsTimestamp directly.
            TerritoryAddressApartments3Timestamp = TerritoryAssignmentsTimestamp;
            TerritoryAddressApartments2Timestamp = TerritoryAddressApartments3Timestamp;
            TerritoryAddressApartments1Timestamp = TerritoryAddressApartments2Timestamp;
            TerritoryAddresses3Timestamp = TerritoryAddressApartments1Timestamp;
            TerritoryAddresses2Timestamp = TerritoryAddresses3Timestamp;
            TerritoryAddresses1Timestamp = TerritoryAddresses2Timestamp;
            Territories3Timestamp = TerritoryAddresses1Timestamp;
            Territories2Timestamp = Territories3Timestamp;
            Territories1Timestamp = Territories2Timestamp;
            COVisitActivitiesTimestamp = Territories1Timestamp;
            PublicWitnessingTemplatesTimestamp = COVisitActivitiesTimestamp;
            PublicWitnessingReservationsTimestamp = PublicWitnessingTemplatesTimestamp;
            PublicWitnessingLocationsTimestamp = PublicWitnessingReservationsTimestamp;
            FieldServiceTemplatesTimestamp = PublicWitnessingLocationsTimestamp;
            FieldServiceMeetingsTimestamp = FieldServiceTemplatesTimestamp;
            FieldServiceLocationsTimestamp = FieldServiceMeetingsTimestamp;
            MaintenanceTaskCategoriesTimestamp = FieldServiceLocationsTimestamp;
            MaintenanceTasksTimestamp = MaintenanceTaskCategoriesTimestamp;
            DutiesTimestamp = MaintenanceTasksTimestamp;
            AssignmentsFieldServiceTimestamp = DutiesTimestamp;
            AssignmentsWeekendTimestamp = AssignmentsFieldServiceTimestamp;
            AssignmentsPTTimestamp = AssignmentsWeekendTimestamp;
            WeekendMeetingSchedulesTimestamp = AssignmentsPTTimestamp;
            LocalNeedsTimestamp = WeekendMeetingSchedulesTimestamp;
            CLMAssignmentsTimestamp = LocalNeedsTimestamp;
            CLMSchedulesTimestamp = CLMAssignmentsTimestamp;
            PublisherReportsTimestamp = CLMSchedulesTimestamp;
            EmergencyContactsTimestamp = PublisherReportsTimestamp;
            UnavailablePeriodsTimestamp = EmergencyContactsTimestamp;
            PersonsTimestamp = UnavailablePeriodsTimestamp;
            LiteratureItemsTimestamp = PersonsTimestamp;
            LiteratureRequestsTimestamp = LiteratureItemsTimestamp;
            MeetingAttendanceRecordsTimestamp = LiteratureRequestsTimestamp;
            PublicSpeakerSharingIncomingRequestsTimestamp = MeetingAttendanceRecordsTimestamp;
            PublicSpeakerSharingCongregationsAndSpeakersTimestamp = PublicSpeakerSharingIncomingRequestsTimestamp;
            PublicSpeakerRequestsTimestamp = PublicSpeakerSharingCongregationsAndSpeakersTimestamp;
            PublicSpeakersTimestamp = PublicSpeakerRequestsTimestamp;
            PublicSpeakerCongregationsTimestamp = PublicSpeakersTimestamp;
            CircuitsTimestamp = PublicSpeakerCongregationsTimestamp;
            FamiliesTimestamp = CircuitsTimestamp;
            OtherGroupsTimestamp = FamiliesTimestamp;
            FieldServiceGroupsTimestamp = OtherGroupsTimestamp;
            CongregationFieldServiceReportsTimestamp = FieldServiceGroupsTimestamp;
            CongregationEventsTimestamp = CongregationFieldServiceReportsTimestamp;
            CongregationDocumentsTimestamp = CongregationEventsTimestamp;
            CongregationAnnouncementsTimestamp = CongregationDocumentsTimestamp;
            CongregationTerritoryTimestamp = CongregationAnnouncementsTimestamp;
            CongregationScheduleTimestamp = CongregationTerritoryTimestamp;
            CongregationAppTimestamp = CongregationScheduleTimestamp;
            // Last copied link; after it, every chained property holds the same digit-packed
            // value.
            CongregationTimestamp= CongregationAppTimestamp;
            // Reads the clock separately as milliseconds since the Unix epoch, a 13-digit number
            // today, so this value is on a different scale from the yyyyMMddHHmmss values and is
            // taken a moment after them.
            TerritoryAddressOrApartmentTimestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Puts every property back to 0, the same state as a new instance, and raises
        /// notifications only for properties that were not already 0.
        /// </summary>
        public void ResetAll()
        {
            // A C# assignment evaluates to the assigned value, so this writes 0 to both
            // TasksUserTimestamp and EmailTemplatesTimestamp, and the chain below copies that 0
            // forward.
            EmailTemplatesTimestamp = TasksUserTimestamp = 0;
            DevicesTimestamp = EmailTemplatesTimestamp;
            TerritoryCategoriesTimestamp = DevicesTimestamp;
            TerritoryAreasTimestamp = TerritoryCategoriesTimestamp;
            TerritoryLabelsTimestamp = TerritoryAreasTimestamp;
            TerritoryCampaignsTimestamp = TerritoryLabelsTimestamp;
            TerritoryAssignmentsTimestamp = TerritoryCampaignsTimestamp;
            // Unlike in UpdateAll, TerritoryAddressOrApartmentTimestamp sits inside the chain
            // here: it takes 0 from TerritoryAssignmentsTimestamp and passes it on to
            // TerritoryAddressApartments3Timestamp.
            TerritoryAddressOrApartmentTimestamp = TerritoryAssignmentsTimestamp;
            TerritoryAddressApartments3Timestamp = TerritoryAddressOrApartmentTimestamp;
            TerritoryAddressApartments2Timestamp = TerritoryAddressApartments3Timestamp;
            TerritoryAddressApartments1Timestamp = TerritoryAddressApartments2Timestamp;
            TerritoryAddresses3Timestamp = TerritoryAddressApartments1Timestamp;
            TerritoryAddresses2Timestamp = TerritoryAddresses3Timestamp;
            TerritoryAddresses1Timestamp = TerritoryAddresses2Timestamp;
            Territories3Timestamp = TerritoryAddresses1Timestamp;
            Territories2Timestamp = Territories3Timestamp;
            Territories1Timestamp = Territories2Timestamp;
            COVisitActivitiesTimestamp = Territories1Timestamp;
            PublicWitnessingTemplatesTimestamp = COVisitActivitiesTimestamp;
            PublicWitnessingReservationsTimestamp = PublicWitnessingTemplatesTimestamp;
            PublicWitnessingLocationsTimestamp = PublicWitnessingReservationsTimestamp;
            FieldServiceTemplatesTimestamp = PublicWitnessingLocationsTimestamp;
            FieldServiceMeetingsTimestamp = FieldServiceTemplatesTimestamp;
            FieldServiceLocationsTimestamp = FieldServiceMeetingsTimestamp;
            MaintenanceTaskCategoriesTimestamp = FieldServiceLocationsTimestamp;
            MaintenanceTasksTimestamp = MaintenanceTaskCategoriesTimestamp;
            DutiesTimestamp = MaintenanceTasksTimestamp;
            AssignmentsFieldServiceTimestamp = DutiesTimestamp;
            AssignmentsWeekendTimestamp = AssignmentsFieldServiceTimestamp;
            AssignmentsPTTimestamp = AssignmentsWeekendTimestamp;
            WeekendMeetingSchedulesTimestamp = AssignmentsPTTimestamp;
            LocalNeedsTimestamp = WeekendMeetingSchedulesTimestamp;
            CLMAssignmentsTimestamp = LocalNeedsTimestamp;
            CLMSchedulesTimestamp = CLMAssignmentsTimestamp;
            PublisherReportsTimestamp = CLMSchedulesTimestamp;
            EmergencyContactsTimestamp = PublisherReportsTimestamp;
            UnavailablePeriodsTimestamp = EmergencyContactsTimestamp;
            PersonsTimestamp = UnavailablePeriodsTimestamp;
            LiteratureItemsTimestamp = PersonsTimestamp;
            LiteratureRequestsTimestamp = LiteratureItemsTimestamp;
            MeetingAttendanceRecordsTimestamp = LiteratureRequestsTimestamp;
            PublicSpeakerSharingIncomingRequestsTimestamp = MeetingAttendanceRecordsTimestamp;
            PublicSpeakerSharingCongregationsAndSpeakersTimestamp = PublicSpeakerSharingIncomingRequestsTimestamp;
            PublicSpeakerRequestsTimestamp = PublicSpeakerSharingCongregationsAndSpeakersTimestamp;
            PublicSpeakersTimestamp = PublicSpeakerRequestsTimestamp;
            PublicSpeakerCongregationsTimestamp = PublicSpeakersTimestamp;
            CircuitsTimestamp = PublicSpeakerCongregationsTimestamp;
            FamiliesTimestamp = CircuitsTimestamp;
            OtherGroupsTimestamp = FamiliesTimestamp;
            FieldServiceGroupsTimestamp = OtherGroupsTimestamp;
            CongregationFieldServiceReportsTimestamp = FieldServiceGroupsTimestamp;
            CongregationEventsTimestamp = CongregationFieldServiceReportsTimestamp;
            CongregationDocumentsTimestamp = CongregationEventsTimestamp;
            CongregationAnnouncementsTimestamp = CongregationDocumentsTimestamp;
            CongregationTerritoryTimestamp = CongregationAnnouncementsTimestamp;
            CongregationScheduleTimestamp = CongregationTerritoryTimestamp;
            CongregationAppTimestamp = CongregationScheduleTimestamp;
            // After this line every property reads 0.
            CongregationTimestamp= CongregationAppTimestamp;
        }
    }
}
