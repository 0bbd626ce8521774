/*
 * Holds one language's UI text as public settable properties: single words, whole sentences and
 * lists of strings that other code fills and reads. The string properties below have no
 * initializer, so each stays null until it is assigned. SPACECHAR starts as one space, and every
 * list starts as an empty list, never null. Joining words through SPACECHAR rather than through a
 * literal space is what lets languages written without word spaces come out with no gap.
 */
using System.Collections.Generic;

namespace JW_Scheduler.UI_Objects
{
    public partial class ProgramUI
    {
        #region Separators
        // Space between two words; languages written without spaces between words set it to "" when their UI is loaded
        public string SPACECHAR { get; set; } = " ";
        #endregion

        #region Words and Sentences
        /// <summary>
        /// Reading any of these strings before it is assigned gives null. Concatenating a null
        /// string adds nothing, and a WPF binding to it shows empty text, so a missing translation
        /// shows up as a blank rather than an error.
        /// </summary>
        public string Alba { get; set; }
        public string Apartment { get; set; }
        public string AssignmentsAndDutiesByPerson { get; set; }
        public string AutomaticDataMaintenance { get; set; }
        public string Baptized1Year { get; set; }
        public string CLMExplorer { get; set; }
        public string CSV { get; set; }
        public string Deckhand { get; set; }
        public string OK { get; set; }
        public string Deny { get; set; }
        public string GoogleKML { get; set; }
        public string Hourglass { get; set; }
        public string ID { get; set; }
        /// <summary>
        /// IsYourCongregationInCircuit and its Message1 and Message2 are three separate strings.
        /// Assigning one leaves the other two as they were.
        /// </summary>
        public string IsYourCongregationInCircuit { get; set; }
        public string IsYourCongregationInCircuitMessage1 { get; set; }
        public string IsYourCongregationInCircuitMessage2 { get; set; }
        public string JWStream { get; set; }
        public string KHS { get; set; }
        public string MultiTerr { get; set; }
        public string Number { get; set; }
        public string NWPublisherApp { get; set; }
        public string OnlineTerritoryManager { get; set; }
        public string ProgramName { get; set; }
        public string PublicSpeakerSharingConfirmCircuitName { get; set; }
        public string PublicSpeakerSharingCongregationAlreadyApproved { get; set; }
        public string PublicSpeakerSharingDoYouRecognizeTrust { get; set; }
        public string PublicWitnessingTemplate { get; set; }
        public string PublicWitnessingTemplates { get; set; }
        public string PullDataLogMessage { get; set; }
        public string PushDataLogMessage { get; set; }
        public string RegistrationKeyCorrupted { get; set; }
        public string RemoveProblemData { get; set; }
        public string S140TemplateVersion { get; set; }
        public string S1FieldServiceAndMeetingAttendance { get; set; }
        public string S21 { get; set; }
        public string S21CongregationPublisherRecords { get; set; }
        public string S88MeetingAttendanceRecords { get; set; }
        public string ScheduleSettings { get; set; }
        public string SpecialPioneersAndFieldMissionaries { get; set; }
        public string Ta1ks { get; set; }
        public string TerritoryAddress { get; set; }
        public string TerritoryApartment { get; set; }
        public string TerritoryApartments { get; set; }
        public string TerritoryArea { get; set; }
        public string TerritoryAssistant { get; set; }
        public string TerritoryHelper { get; set; }
        public string TerritoryLabel { get; set; }
        public string TerritoryLabels { get; set; }
        public string TerritorySettings { get; set; }
        public string TSWin { get; set; }
        public string vCard { get; set; }
        /// <summary>
        /// The Warning strings are plain text like the rest of this block. Nothing here ties one to
        /// a particular dialog, so where each one appears is decided wherever it is read.
        /// </summary>
        public string WarningAffectAllAppUsers { get; set; }
        public string WarningAffectAllSharedCongregations { get; set; }
        public string WarningAffectAllSharedPersons { get; set; }
        public string WarningAppAllUsersDisconnectReconnectCongregationPINMessage { get; set; }
        public string WarningAppAllUsersDisconnectReconnectRegionMessage { get; set; }
        public string WarningAppDataCouldNotBeImportedCheckMessage { get; set; }
        public string WarningAppUnableToDecryptMessage { get; set; }
        public string WarningCongregationSharingAllUsersSelectRegionMessage { get; set; }
        public string WarningGroupAlreadyHasAssistant { get; set; }
        public string WarningGroupAlreadyHasOverseer { get; set; }
        public string WarningOnlyCongregationAdministratorsShouldDoThis { get; set; }
        public string WarningPasswordProtectMessage { get; set; }
        public string WarningPermanentlyDeleteData { get; set; }
        public string WarningPermanentlyRemoveDataFromSharingServer { get; set; }
        public string WarningPersonAlreadyHasAssignmentThisWeekend { get; set; }
        public string WarningPublicSpeakerSharingEnabledMessage { get; set; }
        public string WarningSharingDisablePublisherReportsMessage1 { get; set; }
        public string WarningTerritoryCurrentlyAssignedWarning { get; set; }
        public string WeekendChairman { get; set; }
        public string WeekendMeetingAttendance { get; set; }
        #endregion

        #region Lists (indexed by the value of the matching enum)
        /// <summary>
        /// Each list starts empty, so reading it by an enum value before it is filled throws
        /// ArgumentOutOfRangeException. Entries must be placed in the order of the enum's numeric
        /// values; for example, the entry for a member whose value is 2 must be the third string.
        /// Because these are auto-properties, replacing a list through its setter only stores the
        /// new list.
        /// </summary>
        public List<string> ApplyPartTypes { get; set; } = new List<string>();
        public List<string> CircuitStatus { get; set; } = new List<string>();
        public List<string> COVisitActivitiesList { get; set; } = new List<string>();
        public List<string> COVisitMeetingTypes { get; set; } = new List<string>();
        public List<string> COVisitTimeCategories { get; set; } = new List<string>();
        public List<string> EventTypes { get; set; } = new List<string>();
        public List<string> KHSDataToImportTypes { get; set; } = new List<string>();
        public List<string> PaperOrientations { get; set; } = new List<string>();
        public List<string> PartTypes { get; set; } = new List<string>();
        public List<string> PersonPrivileges { get; set; } = new List<string>();
        public List<string> PublicSpeakerRequestStatus { get; set; } = new List<string>();
        /// <summary>
        /// PublicSpeakerRequestStatus and PublicSpeakerRequestStatuses are separate lists, and
        /// filling one leaves the other empty.
        /// </summary>
        public List<string> PublicSpeakerRequestStatuses { get; set; } = new List<string>();
        public List<string> RequestHelpTypes { get; set; } = new List<string>();
        public List<string> RolesList { get; set; } = new List<string>();
        public List<string> SchoolHallTypesAbbreviated { get; set; } = new List<string>();
        public List<string> SharedDataTypes { get; set; } = new List<string>();
        public List<string> TerritoryMasterMapPaperSizes { get; set; } = new List<string>();
        public List<string> TerritoryMasterMapQualityTypes { get; set; } = new List<string>();
        public List<string> TerritoryTypes { get; set; } = new List<string>();
        public List<string> TerritoryTypesWithAll { get; set; } = new List<string>();
        public List<string> TimeCategories { get; set; } = new List<string>();
        #endregion
    }
}
