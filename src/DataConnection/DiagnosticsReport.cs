/*
 * Groups diagnostic values in public fields that other code must fill and read, since the class
 * has no methods or constructor logic. Only OS gets a value on creation; every other field starts
 * at its type's default until assigned.
 */
using System;
using System.Runtime.InteropServices;

namespace JW_Scheduler.DataConnection
{
    public class DiagnosticsReport
    {
        /// <summary>
        /// This field is not nullable, so a report where it was never set carries DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime expiryDate;
        /// <summary>
        /// The initializer runs for each new instance, so OS holds the description of the operating
        /// system running the current process, not a value supplied by callers.
        /// </summary>
        public string OS = RuntimeInformation.OSDescription;
        public string GUID;
        public string Country;
        public string Manufacturer;
        public string Model;
        public string ProgramLanguage;
        public string ProgramVersion;
        /// <summary>
        /// An unset build number reads as 0, the same as a real build 0.
        /// </summary>
        public int ProgramBuild;
        public string ProgramStatus;
        public bool LFMRegistration;
        public string CongregationID;
        public string CongregationLanguage;
        public string CountryCode;
        public bool SharingEnabled;
        public string SharingRegion;
        public bool PSSharingEnabled;
        public bool AppEnabled;
        public bool AllowAppSubmitReport;
        public bool AppShowAllowDataProcessingMessage;
        public bool AppShowPublishers;
        public bool AppShowPublishersGroupOverseers;
        public bool AppShowPublishersGroupAssistants;
        public bool AppShowPublishersElders;
        public bool AppShowPublishersContactInformation;
        public bool AppShowPublishersEmergencyContactInformation;
        public bool AppAllowViewAndSubmitGroupPublisherReports;
        public bool AppShowTerritories;
        public bool AppShowMyFieldServiceHistory;
        public bool AppAllowAwayPeriods;
        public bool SendFieldServiceAssignments;
        public bool AppShowCLMTimingOnSchedule;
        public bool AppShowContactDetailsOnCLM;
        public bool PasswordProtected;
        public int SharedPersons;
        /// <summary>
        /// From here on the counts, flags and date are nullable, so a value that was never assigned
        /// stays null and can be told apart from 0 or false. The plain bool and int fields above
        /// cannot make that distinction.
        /// </summary>
        public int? ConnectedAppPersons;
        public int? DevicesCount;
        public bool? ImportedFromKHS;
        public bool? ImportedFromCLMExplorer;
        public bool? ImportedFromTSWin;
        public bool? ImportedFromHourglass;
        public DateTime? ImportedDate;
        public bool? CongregationEvents;
        public bool? CongregationAnnouncements;
        public bool? CongregationDocuments;
        public bool? Groups;
        public bool? MeetingAttendanceRecords;
        public bool? PublicSpeakers;
        public bool? PublisherReports;
        public bool? EmergencyContacts;
        public bool? CLMAssignments;
        public bool? PTLocal;
        public bool? PTAway;
        public bool? FieldServiceMeeting;
        public bool? Duties;
        public bool? Cleaning;
        public bool? GardenCare;
        public bool? COVisitActivity;
        public bool? EmailedReports;
    }
}
