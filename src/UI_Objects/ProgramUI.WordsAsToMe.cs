/*
 * Holds a long, flat set of named text values on ProgramUI as public read-write string
 * auto-properties, with no methods, validation or links between them. Each property has its own
 * compiler-generated backing field, so assigning one never changes another, and reads and writes
 * can happen in any order. No initializer is given here, so a property read before anything
 * assigns it yields null, and callers that concatenate or measure these values must allow for
 * that. Because the class is declared partial, these members join any other declarations of
 * ProgramUI in the same namespace and assembly to form one type.
 */
using System;
using System.Collections.Generic;

namespace JW_Scheduler.UI_Objects
{
    public partial class ProgramUI
    {
        /// <summary>
        /// C# identifiers are case-sensitive, so the property name As does not collide with the
        /// lowercase keyword as and needs no @ prefix; the same holds for other PascalCase names
        /// below that match keywords.
        /// </summary>
        public string As { get; set; }

        /// <summary>
        /// Assign, Assigned, AssignedTo and the other Assign-prefixed members are separate
        /// properties with separate storage, so a value set on one is never visible through the
        /// others; each one has to be assigned on its own.
        /// </summary>
        public string Assign { get; set; }

        public string AssignTerritory { get; set; }

        public string AssignByMeeting { get; set; }

        public string AssignByMonth { get; set; }

        public string AssignByWeek { get; set; }

        public string AssignDelegate { get; set; }

        /// <summary>
        /// The getter returns the same string reference the setter last stored, and .NET strings
        /// are immutable, so no holder of that reference can alter the stored text in place; only a
        /// new assignment replaces it.
        /// </summary>
        public string Assigned { get; set; }

        public string AssignedTo { get; set; }

        public string Assignment { get; set; }

        /// <summary>
        /// Singular and plural forms such as Assignment and Assignments are unrelated properties;
        /// nothing derives one from the other, so setting only the singular leaves the plural null.
        /// </summary>
        public string Assignments { get; set; }

        public string AssignmentsOtherPersonList { get; set; }

        public string AssignPrivilegesAndDuties { get; set; }

        public string Assistant { get; set; }

        public string Assistants { get; set; }

        public string AssistantCLM { get; set; }

        public string AssistantSlips { get; set; }

        public string AtHome { get; set; }

        public string Attachment { get; set; }

        public string Attachments { get; set; }

        public string Attendance { get; set; }

        public string Audience { get; set; }

        public string AutoAssign { get; set; }

        public string AutomaticBackup { get; set; }

        public string AutomaticallyAssignRequests { get; set; }

        public string AutomaticallyImported { get; set; }

        public string AutomaticallyImportingAppData { get; set; }

        public string AutomaticallyImportUpdatedTerritoryAddresses { get; set; }

        public string AutomaticallyImportUpdatedTerritoryAssignments { get; set; }

        public string AutomaticallyImportPublicWitnessingReservations { get; set; }

        public string AutomaticallyRefresh { get; set; }

        public string AutomaticTask { get; set; }

        public string AutomaticTasks { get; set; }

        public string Available { get; set; }

        public string Availability { get; set; }

        public string AvailableForHospitality { get; set; }

        public string AvailableFrom { get; set; }

        public string AvailableTerritories { get; set; }

        public string AvailableTo { get; set; }

        public string AvailableToSelfAssign { get; set; }

        public string Average { get; set; }

        public string AverageAttendanceEachWeek { get; set; }

        public string AverageAttendanceEachMonth { get; set; }

        public string AveragePerPerson { get; set; }

        public string AverageTimeToCompleteATerritory { get; set; }

        public string AverageWeeksBetweenPart { get; set; }

        public string AwaitingConfirmation { get; set; }

        public string AwaitingYourAcknowledgement { get; set; }

        public string AwaitingYourConfirmation { get; set; }

        public string AwaitingReply { get; set; }

        public string AwaitingYourResponse { get; set; }

        public string Away { get; set; }

        public string AwayFrequency { get; set; }

        public string AwayPublicSpeaker { get; set; }

        public string AwayPublicSpeakers { get; set; }

        public string AwayPublicTalk { get; set; }

        public string AwayPublicTalksList { get; set; }

        public string AwayPeriods { get; set; }

        public string AwayPeriodConflicts { get; set; }

        public string AwaySpeakers { get; set; }

        public string BackgroundOpacity { get; set; }

        public string Backup { get; set; }

        public string BackupAllData { get; set; }

        public string BackupAndRestore { get; set; }

        public string BackupCongregation { get; set; }

        public string BackupFailed { get; set; }

        public string BackupFile { get; set; }

        public string BackupNow { get; set; }

        public string BackupSharedPersons { get; set; }

        public string BackupSource { get; set; }

        public string BackupSuccessful { get; set; }

        public string BackupReminder { get; set; }

        /// <summary>
        /// The getter and setter have no logic, so an empty string, whitespace or null is stored
        /// and returned exactly as given.
        /// </summary>
        public string Bcc { get; set; }

        public string BetaVersion { get; set; }

        public string BetaVersionTestingReminder { get; set; }

        public string BetaVersionUpdates { get; set; }

        public string BetaVersionUpdatesAndTesting { get; set; }

        public string Blank { get; set; }

        public string Blind { get; set; }

        public string BlindPublishers { get; set; }

        public string Bronze { get; set; }

        public string Business { get; set; }

        public string By { get; set; }

        public string Button { get; set; }

        public string Buttons { get; set; }

        public string CalendarMonths { get; set; }

        /// <summary>
        /// These setters raise no change event, so code that read a value earlier keeps its old
        /// copy and has to read the property again after an assignment to see the new text.
        /// </summary>
        public string Cancel { get; set; }

        public string Cancelled { get; set; }

        public string CancelRequest { get; set; }

        public string CancelledRequests { get; set; }

        public string CanYouHelp { get; set; }

        public string Captain { get; set; }

        public string CaptureFromMap { get; set; }

        public string Category { get; set; }

        public string Categories { get; set; }

        public string CategoriesAndTasks { get; set; }

        public string Cc { get; set; }

        public string CcTheirPublicTalkCoordinator { get; set; }

        public string CcYourPublicTalkCoordinator { get; set; }

        public string Change { get; set; }

        public string Changed { get; set; }

        public string ChangeAppRegion { get; set; }

        public string ChangeSharingRegion { get; set; }

        public string ChangePassword { get; set; }

        public string ChangePIN { get; set; }

        public string CheckContactDetails { get; set; }

        public string CheckContactDetailsRequest { get; set; }

        public string CheckForExistingAssignment { get; set; }

        public string CheckForUpdates { get; set; }

        public string CheckingForUpdates { get; set; }

        public string Child { get; set; }

        public string Children { get; set; }

        public string City { get; set; }

        public string CitySuburb { get; set; }

        public string Cleaning { get; set; }

        public string CleaningCoordinator { get; set; }

        public string CleaningGroups { get; set; }

        public string CleaningSchedule { get; set; }

        public string CleaningLightCleaning { get; set; }

        public string CleaningThoroughCleaning { get; set; }

        public string CleaningMonthlyCleaning { get; set; }

        public string CleaningMajorCleaning { get; set; }

        public string Clear { get; set; }

        public string ClearAll { get; set; }

        public string ClearAllHistory { get; set; }

        public string ClearData { get; set; }

        public string ClearDevices { get; set; }

        public string ClearHours { get; set; }

        public string ClearMapCache { get; set; }

        public string ClearMonth { get; set; }

        public string ClearNotesFromPublisher { get; set; }

        public string ClickHereToDownload { get; set; }

        public string Close { get; set; }

        public string CloseAnyway { get; set; }

        public string CloseNow { get; set; }

        public string Closing { get; set; }

        public string Code { get; set; }

        public string Combined { get; set; }

        /// <summary>
        /// Digits may appear inside an identifier, as in CombineInto1File, but not at its start, so
        /// any rename of such a member must keep a leading letter.
        /// </summary>
        public string CombineInto1File { get; set; }

        public string CombinedMonthlyTotals { get; set; }

        public string Completed { get; set; }

        public string CompletedLast6Months { get; set; }

        public string CompletedLast12Months { get; set; }

        public string CompletedPerMonth { get; set; }

        public string CompleteS61 { get; set; }

        public string CompressedSize { get; set; }

        public string CompressAndSave { get; set; }

        public string Confident { get; set; }

        public string Confirm { get; set; }

        public string Confirmation { get; set; }

        public string Confirmed { get; set; }

        public string Conflicts { get; set; }

        public string Connect { get; set; }

        public string ConnectToCongregation { get; set; }

        public string ConnectToNWPublisherApp { get; set; }

        public string Connected { get; set; }

        public string ConnectedTo { get; set; }

        public string Connecting { get; set; }

        public string Connection { get; set; }

        public string Contact { get; set; }

        public string ContactDetails { get; set; }

        public string ContactInformation { get; set; }

        public string ContactName { get; set; }

        public string ContactUs { get; set; }

        public string ConvertAddressesToLetterWriting { get; set; }

        public string ConvertAddressesToPhoneWitnessing { get; set; }

        public string Coordinates { get; set; }

        public string Copied { get; set; }

        public string CopiedClipboard { get; set; }

        public string Copy { get; set; }

        public string CopyFromFamilyHead { get; set; }

        public string CopyNotesFromPublisherToNotes { get; set; }

        public string CopyToLastPublisherRecord { get; set; }

        public string Count { get; set; }

        public string Country { get; set; }

        public string CountryOfCongregation { get; set; }

        public string Couple { get; set; }

        public string Create { get; set; }

        public string Created { get; set; }

        public string CreatedBy { get; set; }

        public string CreateAccount { get; set; }

        public string CreateCongregation { get; set; }

        public string CreateOrOpenCongregation { get; set; }

        public string CreatePassword { get; set; }

        /// <summary>
        /// The digit in this name is just part of the identifier; the property stores a string and
        /// holds no number, and nothing here limits the length or content of what is stored.
        /// </summary>
        public string Create6DigitSharingPersonPIN { get; set; }

        public string Credit { get; set; }

        public string Currency { get; set; }

        public string CurrentlyBeingWorked { get; set; }

        public string Custom { get; set; }

        public string CustomAssignment { get; set; }

        public string CustomDuty { get; set; }

        public string CustomInformation { get; set; }

        public string CustomSpiritual { get; set; }

        public string CustomizePrintingTemplates { get; set; }

        public string Data { get; set; }

        public string DataChanged { get; set; }

        public string DataChangedLogs { get; set; }

        public string DataExpiredLogs { get; set; }

        public string DataMaintenance { get; set; }
        
        public string DataMaintenanceLogs { get; set; }

        public string DataRemotelyDeleted { get; set; }

        public string DataSize { get; set; }

        public string DataToRestore { get; set; }

        public string DataToSend { get; set; }

        public string DataTransfer { get; set; }

        public string DataWaiting { get; set; }

        public string DataWaitingToReceive { get; set; }

        public string DataWaitingToSend { get; set; }

        public string Date { get; set; }

        public string DateAssigned { get; set; }

        public string DateCompleted { get; set; }

        public string DateFirstStartedPreaching { get; set; }

        /// <summary>
        /// DateFormat, DateRangeFormat and DateShort only hold text; nothing here parses the value
        /// or applies it to a date, so a malformed value is stored without error and any failure
        /// would show up only where it is used.
        /// </summary>
        public string DateFormat { get; set; }

        public string DateImmersed { get; set; }

        public string DateOfBirth { get; set; }

        public string DateOfRequest { get; set; }

        public string DateRangeFormat { get; set; }

        public string DatesRequested { get; set; }

        public string DateSent { get; set; }

        public string DateShort { get; set; }

        public string DatesAndTimes { get; set; }

        public string Day { get; set; }

        public string DayShort { get; set; }

        public string Days { get; set; }

        public string DaysAgo { get; set; }

        public string DaysRemaining { get; set; }

        public string Deaf { get; set; }

        public string DeafPublishers { get; set; }

        public string DearBrothers { get; set; }

        /// <summary>
        /// Default and Delegate, like As, differ from the keywords default and delegate only by
        /// case, so they are ordinary member names and can be used without escaping.
        /// </summary>
        public string Default { get; set; }

        public string Delegate { get; set; }

        public string Delegated { get; set; }

        public string DelegatesChanged { get; set; }

        public string Delete { get; set; }

        public string DeleteAddresses { get; set; }

        public string DeleteBoundary { get; set; }

        public string Deleted { get; set; }

        public string DeleteApartmentNumber { get; set; }

        public string DeletedFromApp { get; set; }

        public string DeleteGroup { get; set; }

        public string DeleteLanguage { get; set; }

        public string DeleteOrMovePersons { get; set; }

        public string Delivered { get; set; }

        public string Demographics { get; set; }

        public string DenyCongregation { get; set; }

        public string DenyRequest { get; set; }

        public string Description { get; set; }

        public string Details { get; set; }

        public string Device { get; set; }

        public string Devices { get; set; }

        public string DialInNumber { get; set; }

        public string Dinner { get; set; }

        public string Disable { get; set; }

        public string Disabled { get; set; }

        public string DisableAppAccess { get; set; }

        public string DisablePublisherReportsSharing { get; set; }

        public string DisableSharing { get; set; }

        public string Disconnect { get; set; }

        public string Disconnected { get; set; }

        public string Discount { get; set; }

        public string Display { get; set; }

        public string DisplayAfter { get; set; }

        public string DisplayName { get; set; }

        public string Document { get; set; }

        public string Documents { get; set; }

        public string DoNotCall { get; set; }

        public string DoNotReceiveBetaUpdates { get; set; }

        public string DowngradeRenew { get; set; }

        public string DowngradeRenewUntil { get; set; }

        public string Download { get; set; }

        public string Downloaded { get; set; }

        public string DownloadNow { get; set; }

        public string DoYouAgree { get; set; }

        public string Draft { get; set; }

        public string DrawTerritoryBoundaries { get; set; }

        public string DueDate { get; set; }

        public string Duplicate { get; set; }

        public string Duties { get; set; }

        public string DutiesPersonList { get; set; }

        public string DutiesSchedule { get; set; }

        public string DutiesUpdated { get; set; }

        public string DutiesUsageHistory { get; set; }

        public string Duty { get; set; }

        public string EarlyMorning { get; set; }

        public string Edit { get; set; }

        public string EditAddress { get; set; }

        public string EditCategories { get; set; }

        public string EditCongregation { get; set; }

        public string EditInCongregationResponsibilities { get; set; }

        public string EditInPersonInformation { get; set; }

        public string EditInPublicTalksLocal { get; set; }

        public string EditPassword { get; set; }

        public string EditPersonInformation { get; set; }

        public string EditMessage { get; set; }

        public string EditRequest { get; set; }

        public string EditedRequest { get; set; }

        public string EditYourCongregationInCongregationInformation { get; set; }

        public string Editing { get; set; }

        public string ElderlyInfirm { get; set; }

        public string Email { get; set; }

        public string EmailAttachments { get; set; }

        public string EmailDocument { get; set; }

        /// <summary>
        /// Storing a value here performs no checking; the property keeps whatever string it is
        /// given, just like every other member of this list.
        /// </summary>
        public string EmailInvalid { get; set; }

        public string EmailPDF { get; set; }

        public string EmailMessage { get; set; }

        public string EmailNotYetVerified { get; set; }

        public string EmailReminderSent { get; set; }

        public string EmailSchedulesSlipsAndReports { get; set; }

        public string EmailServer { get; set; }

        public string EmailSpecialFeatures { get; set; }

        public string EmailTags { get; set; }

        public string EmailTemplates { get; set; }

        public string Emailing { get; set; }

        public string Emergency { get; set; }

        public string EmergencyContact { get; set; }

        public string EmergencyContacts { get; set; }

        public string EmergencyContactInformation { get; set; }

        public string EmergencyContactList { get; set; }

        public string EmergencyContactListCondensed { get; set; }

        public string EmergencyContactNotLinked { get; set; }

        public string EmergencyNotes { get; set; }

        public string Enable { get; set; }

        public string Enabled { get; set; }

        public string EnableCongregationSharing { get; set; }

        public string EnableLimitedFinancialMeans { get; set; }

        public string EnablePublicSpeakerSharing { get; set; }

        public string EnableUserAccess { get; set; }

        public string End { get; set; }

        public string EndDate { get; set; }

        public string EndTime { get; set; }

        public string Enter { get; set; }

        public string EnterPassword { get; set; }

        public string EnterPublicTalksMessage { get; set; }

        public string Enter6DigitSharingPersonPIN { get; set; }

        public string Error { get; set; }

        public string ErrorDetails { get; set; }

        public string ErrorLogs { get; set; }

        public string Errors { get; set; }

        public string ErrorUpdating { get; set; }

        public string EstimatedTimeToCompleteTerritory { get; set; }

        public string Everyone { get; set; }

        public string EveryoneInReport { get; set; }

        public string EveryoneWithAnyAssignmentsDuties { get; set; }

        public string EveryoneWithCLMAssignments { get; set; }

        public string EveryoneWithWeekendAssignments { get; set; }

        public string EveryoneWithFieldServiceAssignments { get; set; }

        public string EveryoneWithDuties { get; set; }

        public string EveryoneWithTerritoriesOverdue { get; set; }

        public string Everything { get; set; }

        public string Evening { get; set; }

        public string Events { get; set; }

        public string Example { get; set; }

        public string Examples { get; set; }

        public string Expecting { get; set; }

        public string Expert { get; set; }

        public string Expired { get; set; }

        public string ExpiryDate { get; set; }

        public string Export { get; set; }

        public string ExportAddresses { get; set; }

        public string ExportAllPersons { get; set; }

        public string ExportFailed { get; set; }

        public string ExportForCircuitOverseer { get; set; }

        public string ExportFromKHS { get; set; }

        public string ExportPersons { get; set; }

        public string ExportPublicSpeakers { get; set; }

        public string ExportSelectedAddressTypes { get; set; }

        public string ExportSuccessful { get; set; }

        public string Family { get; set; }

        public string FamilyHead { get; set; }

        public string FamilyHeadsOnly { get; set; }

        public string Families { get; set; }

        public string Fee { get; set; }

        public string Feedback { get; set; }

        public string Female { get; set; }

        public string File { get; set; }

        public string FileInvalidOrCorrupted { get; set; }

        public string FileType { get; set; }

        public string Filter { get; set; }

        public string FilterBySelectedOutline { get; set; }

        public string FinalTalk { get; set; }

        public string FindAddress { get; set; }

        public string FineZoomingDisabled { get; set; }

        public string FineZoomingEnabled { get; set; }

        public string FirstName { get; set; }

        public string FixProblem { get; set; }

        public string FontSize { get; set; }

        public string ForMoreDetails { get; set; }

        public string Free { get; set; }

        public string FreeText { get; set; }

        public string FreeTrial { get; set; }

        public string FrequentlyAskedQuestions { get; set; }

        public string From { get; set; }

        public string FromAutomaticBackup { get; set; }

        public string FromDate { get; set; }

        public string FromFile { get; set; }

        public string FromNWSchedulerFile { get; set; }

        public string FromSharing { get; set; }

        public string FullVersion { get; set; }

        public string FutureDatesOnly { get; set; }

        public string FutureDuty { get; set; }

        public string FuturePart { get; set; }

        public string FuturePublicTalk { get; set; }

        public string GardenCare { get; set; }

        public string GardenCareSchedule { get; set; }

        public string Gender { get; set; }

        public string General { get; set; }

        public string GenerateS88 { get; set; }

        public string Geolocate { get; set; }

        public string GeocodingProvider { get; set; }

        public string GettingDownload { get; set; }

        public string GetStarted { get; set; }

        public string GettingStarted { get; set; }

        public string GettingStartedWithNWScheduler { get; set; }

        public string Gold { get; set; }

        public string GoToRequest { get; set; }

        public string Graph { get; set; }

        public string Guest { get; set; }

        public string GuestCircuit { get; set; }

        public string HighQuality { get; set; }

        public string Help { get; set; }

        public string HelpNeeded { get; set; }

        public string HelpOffered { get; set; }

        public string HelpRequested { get; set; }

        public string HideGroupArrangements { get; set; }

        public string Home { get; set; }

        public string HomePhone { get; set; }

        public string Hospitality { get; set; }

        public string HospitalityRequest { get; set; }

        public string Host { get; set; }

        public string HostInformation { get; set; }

        public string Hour { get; set; }

        public string Hours { get; set; }

        public string HoursAgo { get; set; }

        public string House { get; set; }

        public string HowOften { get; set; }

        public string HowTo { get; set; }

        public string Identify { get; set; }

        public string IgnoreProblem { get; set; }

        public string Import { get; set; }

        public string Imported { get; set; }

        public string ImportedSuccessfully { get; set; }

        public string Importing { get; set; }

        public string ImportAddresses { get; set; }

        public string ImportedAppData { get; set; }

        public string ImportBoundaryFromKML { get; set; }

        public string ImportCompleted { get; set; }

        public string ImportCongregation { get; set; }

        public string ImportFailed { get; set; }

        public string ImportFromKHS { get; set; }
        
        public string ImportIntoNWScheduler { get; set; }

        public string ImportPersons { get; set; }
        
        public string ImportOrExport { get; set; }
        
        public string ImportPublicSpeakers { get; set; }

        public string ImportProblems { get; set; }

        public string Important { get; set; }

        public string ImportantInformation { get; set; }
        public string ImproveTranslation { get; set; }

        public string ImproveAppTranslation { get; set; }

        public string InactivePublishers { get; set; }

        public string Incarcerated { get; set; }

        public string IncarceratedPublishers { get; set; }

        public string Include { get; set; }

        public string IncludeAddresses { get; set; }

        public string IncludeAssign { get; set; }

        public string IncludeAverages { get; set; }

        public string IncludeAwaySpeakers { get; set; }

        public string IncludeChildren { get; set; }

        public string IncludeCLMStudents { get; set; }

        public string IncludeCleaningDescription { get; set; }

        public string IncludeCoordinates { get; set; }

        public string IncludeFieldServiceMeetings { get; set; }

        public string IncludeGardenCare { get; set; }

        public string IncludeGraphs { get; set; }

        public string IncludeGroupArrangements { get; set; }

        public string IncludeGroupResponsibilities { get; set; }

        public string IncludeHospitality { get; set; }

        public string IncludeInactive { get; set; }

        public string IncludeLocalOnlySpeakers { get; set; }

        public string IncludeOtherSpeakers { get; set; }

        public string IncludePrivilegeTags { get; set; }

        public string IncludeQRCode { get; set; }

        public string IncludeSpiritual { get; set; }

        public string IncludeTerritories { get; set; }

        public string IncludeTotals { get; set; }

        public string IncludeOnlineMeetingDetails { get; set; }

        public string IncludingAssistant { get; set; }

        public string IncludingAuxiliaryPioneers { get; set; }

        public string IncomingRequest { get; set; }

        public string IncomingRequests { get; set; }

        public string IncomingSpeakers { get; set; }

        public string Individual { get; set; }

        public string InfirmPioneer { get; set; }

        public string Information { get; set; }

        public string InformationBoard { get; set; }

        public string InformationBoardUpdated { get; set; }

        public string InitialSyncronization { get; set; }

        public string InitialView { get; set; }

        public string InOrderOfPreference { get; set; }

        public string InPerson { get; set; }

        public string InstallOnAppleMac { get; set; }

        public string Installing { get; set; }

        public string Invitation { get; set; }

        public string ItemNumber { get; set; }

        public string JoinOrCreate { get; set; }

        public string KeepOpen { get; set; }

        public string Label { get; set; }

        public string Labels { get; set; }

        public string Landscape { get; set; }

        public string Language { get; set; }

        public string Languages { get; set; }

        public string LargePrint { get; set; }

        /// <summary>
        /// Last3Months, Last6Months and Last12Months are three independent properties and are not
        /// computed from a month count; offering another period length requires its own new
        /// property.
        /// </summary>
        public string Last3Months { get; set; }

        public string Last6Months { get; set; }

        public string Last12Months { get; set; }

        public string LastCheckedUpdated { get; set; }

        public string LastChanged { get; set; }

        public string LastDateCompleted { get; set; }

        /// <summary>
        /// LastGiven1Years through LastGiven4Years form a fixed set of four separate members with
        /// no indexer or lookup by number, so code choosing one for a given year count must name it
        /// directly.
        /// </summary>
        public string LastGiven1Years { get; set; }

        public string LastGiven2Years { get; set; }

        public string LastGiven3Years { get; set; }

        public string LastGiven4Years { get; set; }

        public string LastName { get; set; }

        public string LastPioneerSchool { get; set; }

        public string LastPublisherRecord { get; set; }

        public string LastUpdated { get; set; }

        public string LastVisited { get; set; }

        public string Late { get; set; }

        public string Later { get; set; }

        public string LatestAppVersion { get; set; }

        public string LatestVersion { get; set; }

        public string Latitude { get; set; }

        public string Lawn { get; set; }

        public string LearnMore { get; set; }

        public string LeaveCircuit { get; set; }

        public string LessThan1MinuteLeft { get; set; }

        public string Letter { get; set; }

        public string Letters { get; set; }

        public string LetterWriting { get; set; }

        public string LetterWritingMaps { get; set; }

        public string LicenseAgreement { get; set; }

        public string LicensedTo { get; set; }

        public string LicenseType { get; set; }

        public string Link { get; set; }

        public string LinkURL { get; set; }

        public string LinkedToCongregationRecord { get; set; }

        public string LinkToFamily { get; set; }

        public string List { get; set; }

        public string Load { get; set; }

        public string LoadSuggestedRole { get; set; }
        /// <summary>
        /// Each property here stands alone, so members can be reordered within the class without
        /// changing behaviour; object initializers and other assignments refer to them only by
        /// name.
        /// </summary>
        public string LoadTemplate { get; set; }

        public string Local { get; set; }

        public string LocalNotes { get; set; }

        public string Locate { get; set; }

        public string LocateAddress { get; set; }

        public string LocateKingdomHall { get; set; }

        public string Location { get; set; }

        public string Locations { get; set; }

        public string Logs { get; set; }

        public string Login { get; set; }

        public string LoginTo { get; set; }

        public string LoggingIn { get; set; }

        public string Logout { get; set; }

        public string Longitude { get; set; }

        public string Lunch { get; set; }

        public string Maintenance { get; set; }

        public string MaintenanceCalendar { get; set; }

        public string MaintenanceCoordinator { get; set; }

        public string MaintenanceDutiesByPerson { get; set; }

        public string MaintenanceScheduleMonthly { get; set; }

        public string MaintenanceScheduleYearly { get; set; }

        public string MaintenanceTask { get; set; }

        public string MaintenanceTasks { get; set; }

        public string Male { get; set; }

        public string Map { get; set; }

        public string MapCache { get; set; }

        public string MapNotFound { get; set; }

        public string MapOverlay { get; set; }

        public string MapScale { get; set; }

        public string MasterTerritoryMap { get; set; }

        public string MaximumAwaySpeakersPerWeek { get; set; }

        /// <summary>
        /// Me and MeView follow the same pattern as every member above: a public getter and setter
        /// over a private backing field, holding null until something assigns it.
        /// </summary>
        public string Me { get; set; }

        public string MeView { get; set; }
    }
}
