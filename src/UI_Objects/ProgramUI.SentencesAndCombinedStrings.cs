/*
 * Holds user-interface text as string properties of two kinds: plain auto-properties that store
 * sentences, captions and names, and read-only expression-bodied properties that assemble labels,
 * help menu paths and multi-line messages from other properties. The computed properties are
 * rebuilt by string concatenation on every read, so they always reflect the current values of
 * their parts and need no refresh step. They only read sensibly once their parts have been
 * assigned, and nothing in this file assigns them. Some computed properties nest others, so
 * editing one piece can change several labels at once.
 */
using System;

namespace JW_Scheduler.UI_Objects
{
    public partial class ProgramUI
    {
        #region Full Sentence When Linked With

        /// <summary>
        /// The stored sentences are plain auto-properties with public setters. Each stays null
        /// until a caller assigns it, and the getter returns the last value set, with no validation
        /// or fallback text.
        /// </summary>
        public string UrlTooLongToConvertToQRCode { get; set; }
        public string UsedToAuthenticate { get; set; }
        public string UserAccessChangedMessage { get; set; }
        public string UserAccessClickCongregationSharingUserAccess { get; set; }
        public string UserAccessContactCongregationAdministrator { get; set; }
        public string UserAccessIfNeedAccess { get; set; }
        public string UserAccessNone { get; set; }
        public string UserAccessPleaseSeeHelp { get; set; }
        public string UserAccessSeeHelp { get; set; }
        public string UserAccessSorryNoAccess { get; set; }
        public string UserAccessSorryNoAccessEmail { get; set; }
        public string UserAccessViewOnly1 { get; set; }
        public string UseActualLastCompletedDate { get; set; }
        public string ValidPasswordRecoveryEmailNotFound { get; set; }
        public string VisitWebsiteForMoreInformation { get; set; }
        public string VisitWebsiteHelpInstallingUpdating { get; set; }
        public string WhatWouldYouLikeToDo { get; set; }
        public string WhyHaveToRegister { get; set; }
        public string WouldYouLikeToDoThis { get; set; }
        public string WouldYouLikeToRemoveImportedMeetingData { get; set; }
        public string PDFViewerMustBeInstalledToPreview { get; set; }
        public string YouHaveNoCongregationResponsibilities { get; set; }
        public string YouHaveNoQuickSteps { get; set; }
        public string YouHaveNoTasks { get; set; }
        public string YouHaveSelectedSharingRegion { get; set; }
        #endregion

        #region Quick Steps
        /// <summary>
        /// Quick step captions have one property per action. Like the task and theme names below,
        /// none of these is read by the computed properties in this file, so changing one affects
        /// only the places that bind to it directly.
        /// </summary>
        public string QuickStepSendWeeklyOverviewToAppointedBrothers { get; set; }
        public string QuickStepSendGroupFieldServiceSummaryToGroupOverseers { get; set; }
        public string QuickStepSendCongregationFieldServiceSummaryToAllElders { get; set; }
        public string QuickStepSendGroupEmergencyContactListToGroupOverseers { get; set; }
        public string QuickStepSendCongregationEmergencyContactListToAllElders { get; set; }
        public string QuickStepSendMissingInformationOrEmergencyContactsToGroupOverseers { get; set; }
        public string QuickStepSendMissingReportsListToGroupOverseers { get; set; }
        public string QuickStepSendFieldServiceCollectionToGroupOverseers { get; set; }
        public string QuickStepSendPublishersFieldServiceGroup { get; set; }
        public string QuickStepCreateServiceOverseerVisitEvent { get; set; }
        public string QuickStepSendPublicWitnessingSchedule { get; set; }
        public string QuickStepSendTerritoryCoverageToAllElders { get; set; }
        public string QuickStepSendAssignedTerritoriesToGroupOverseers { get; set; }
        public string QuickStepSendOverdueTerritoriesReminder { get; set; }
        public string QuickStepSendChairmanOutlinesToChairmen { get; set; }
        public string QuickStepSendAssignmentSlipsToStudents { get; set; }
        public string QuickStepSendSchoolWorksheetsToChairmenAndAuxiliaryCounselors { get; set; }
        public string QuickStepSendUpcomingPublicTalkAssignmentsToAppointedBrothers { get; set; }
        public string QuickStepSendVisitingSpeakerInvitationsToPublicTalkCoordinators { get; set; }
        public string QuickStepSendConfirmationRequestsToPublicTalkCoordinators { get; set; }
        public string QuickStepSendLifeAndMinistryMeetingAssignmentReminders { get; set; }
        public string QuickStepSendWeekendMeetingAssignmentReminders { get; set; }
        public string QuickStepSendPublicSpeakerHospitalityReminder { get; set; }
        public string QuickStepSendFieldServiceAssignmentReminders { get; set; }
        public string QuickStepSendCongregationDutiesReminders { get; set; }
        public string QuickStepSendPublicTalkReminder { get; set; }
        public string QuickStepSendPublicTalkReminderConfirmationOrInvitation { get; set; }
        public string QuickStepSendPublishersReportNotReceivedReminders { get; set; }
        public string QuickStepSendFieldServiceGroupReportNotReceivedReminders { get; set; }
        public string QuickStepSendInvitationEmailToSelectedSharedPerson { get; set; }
        public string QuickStepSendInvitationEmailToAllNotConnectedSharedPersons { get; set; }
        public string QuickStepSendAppInvitationEmail { get; set; }
        public string QuickStepSendAppInvitationEmailToCO { get; set; }
        public string QuickStepSendAppInvitationEmailToNotConnectedAppPersons { get; set; }
        public string QuickStepSendEmailToAppPersonsWithOldVersion { get; set; }
        public string QuickStepSendCongregationDutiesScheduleToThoseWithDuties { get; set; }
        public string QuickStepSendCleaningAndGardenCareSchedule { get; set; }
        public string QuickStepSendUpcomingMaintenanceTasks { get; set; }
        public string QuickStepSendMaintenanceTaskDetails { get; set; }
        #endregion

        #region Tasks
        /// <summary>
        /// Tasks come as Name/Description pairs that share a prefix, so adding a task means adding
        /// both halves. The trailing 1 on the two Secretary entries is part of the property names
        /// as they stand and has to be written exactly.
        /// </summary>
        public string TaskCOBEOneYearAfterBaptismName { get; set; }
        public string TaskCOBEOneYearAfterBaptismDescription { get; set; }
        public string TaskSecretaryOneYearAfterBaptismName1 { get; set; }
        public string TaskSecretaryOneYearAfterBaptismDescription1 { get; set; }
        public string TaskSecretaryDPANewlyBaptisedName { get; set; }
        public string TaskSecretaryDPANewlyBaptisedDescription { get; set; }
        public string TaskCOBEArrangeAuditName { get; set; }
        public string TaskCOBEArrangeAuditDescription { get; set; }
        public string TaskSecretaryServiceOverseerReviewRPActivityName { get; set; }
        public string TaskSecretaryServiceOverseerReviewRPActivityDescription { get; set; }
        public string TaskServiceCommitteeReviewRPActivityName { get; set; }
        public string TaskServiceCommitteeReviewRPActivityDescription { get; set; }
        public string TaskServiceOverseerVisitFSGroupName { get; set; }
        public string TaskServiceOverseerVisitFSGroupDescription { get; set; }
        public string TaskServiceCommitteeReviewDisasterPreparationsPlanName { get; set; }
        public string TaskServiceCommitteeReviewDisasterPreparationsPlanDescription { get; set; }
        public string TaskGroupOverseerReviewGroupActivityName { get; set; }
        public string TaskGroupOverseerReviewGroupActivityDescription { get; set; }
        #endregion

        #region Dialog Messages
        public string CreateNewCongregationMessage { get; set; }
        public string CreateSampleCongregationMessage { get; set; }
        public string OpenCongregationFromSharingMessage { get; set; }
        public string OpenCongregationFromFileMessage { get; set; }
        public string OpenCongregationFromAutomaticBackupMessage { get; set; }
        /// <summary>
        /// The ImportCongregationFrom texts are stored sentences. They are separate from the
        /// computed FromKHS, FromHourglass, FromTSWin, FromDeckhand, FromCLMExplorer and
        /// FromCSVFile labels further down, so editing one kind does not change the other.
        /// </summary>
        public string ImportCongregationFromKHS { get; set; }
        public string ImportCongregationFromHourglass { get; set; }
        public string ImportCongregationFromTSWin { get; set; }
        public string ImportCongregationFromDeckhand { get; set; }
        public string ImportCongregationFromCLMExplorer { get; set; }
        public string ImportCongregationFromCSVFile { get; set; }
        #endregion

        #region Color Accent Theme Names
        /// <summary>
        /// Theme names are independent stored strings. No computed property here reads them.
        /// </summary>
        public string ThemeOriginal { get; set; }
        public string ThemeRoyal { get; set; }
        public string ThemeNature { get; set; }
        public string ThemeMarine { get; set; }
        public string ThemeSteel { get; set; }
        public string ThemeRadiant { get; set; }
        public string ThemeBlue { get; set; }
        public string ThemePurple { get; set; }
        public string ThemeGreen { get; set; }
        public string ThemeTurquoise { get; set; }
        public string ThemeCharcoal { get; set; }
        public string ThemeOrange { get; set; }
        #endregion

        #region IfAre
        /// <summary>
        /// Builds a heading line followed by six steps, each on its own line and indented by two
        /// literal spaces. There is no trailing line break. With PleaseTryTheFollowing "H" and
        /// steps "a" to "f", the result is "H", NewLine, "  a", and so on to "  f".
        /// Environment.NewLine is platform dependent. C# concatenation treats a null operand as
        /// empty, so an unassigned step leaves a line holding only the two spaces rather than
        /// throwing.
        /// </summary>
        public string AppExperiencedErrorFixMessage => PleaseTryTheFollowing + Environment.NewLine + "  " + AppExperiencedErrorStep1 + Environment.NewLine + "  " + AppExperiencedErrorStep2 + Environment.NewLine + "  " + AppExperiencedErrorStep3 + Environment.NewLine + "  " + AppExperiencedErrorStep444 + Environment.NewLine + "  " + AppExperiencedErrorStep55 + Environment.NewLine + "  " + AppExperiencedErrorStep6;
        /// <summary>
        /// Joins five lines with Environment.NewLine, without indentation. Unlike the neighbouring
        /// messages it also ends with a NewLine, so any text appended after it starts on a fresh
        /// line. If AppWrongPINMessage3 is unassigned, its null concatenates as empty, leaving two
        /// consecutive line breaks between parts 2 and 4.
        /// </summary>
        public string AppWrongPINMessage => AppWrongPINMessage1 + Environment.NewLine + AppWrongPINMessage2 + Environment.NewLine + AppWrongPINMessage3 + Environment.NewLine + AppWrongPINMessage4 + Environment.NewLine + AppWrongPINMessage5 + Environment.NewLine;
        /// <summary>
        /// Same layout as AppExperiencedErrorFixMessage but with four indented steps. It shares the
        /// PleaseTryTheFollowing heading, so editing that heading changes both messages.
        /// </summary>
        public string CongregationSharingExperiencedErrorFixMessage => PleaseTryTheFollowing + Environment.NewLine + "  " + CongregationSharingExperiencedErrorStep1 + Environment.NewLine + "  " + CongregationSharingExperiencedErrorStep2 + Environment.NewLine + "  " + CongregationSharingExperiencedErrorStep3 + Environment.NewLine + "  " + CongregationSharingExperiencedErrorStep4;
        /// <summary>
        /// Starts with the not-received message and follows it with five check lines, each on a new
        /// line and indented by two spaces. The step suffixes 1, 2, 44, 55 and 66 are property
        /// names as they stand and must be kept when referring to them.
        /// </summary>
        public string CongregationSharingVerificationCodeSentMessage => CongregationSharingVerificationNotReceiveCodeMessage + Environment.NewLine + "  " + CongregationSharingVerificationNotReceivedCheck1 + Environment.NewLine + "  " + CongregationSharingVerificationNotReceivedCheck2 + Environment.NewLine + "  " + CongregationSharingVerificationNotReceivedCheck44 + Environment.NewLine + "  " + CongregationSharingVerificationNotReceivedCheck55 + Environment.NewLine + "  " + CongregationSharingVerificationNotReceivedCheck66;
        #endregion

        #region Combined Strings
        /// <summary>
        /// Most combined strings join their parts with SPACECHAR. Here the trailing program name is
        /// a fixed literal rather than ProgramName, which LoginToNWScheduler and
        /// InstallingNWScheduler use, so this label does not follow changes to ProgramName.
        /// </summary>
        public string AddFromNWScheduler => Add + SPACECHAR + From + SPACECHAR + "NW Scheduler";
        public string AllAppPersons => All + SPACECHAR + AppPersons;
        public string AllAreas => All + SPACECHAR + Areas;
        /// <summary>
        /// Three parts with a SPACECHAR between each pair.
        /// </summary>
        public string AllTerritoryTypes => All + SPACECHAR + Territory + SPACECHAR + Type;
        /// <summary>
        /// The leading "App" is a fixed literal, so it stays the same whatever text is loaded into
        /// the other properties. DisableApp works the same way.
        /// </summary>
        public string AppDataTransfer => "App" + SPACECHAR + DataTransfer;
        public string AppLogsDownloaded => AppLogs + SPACECHAR + Downloaded;
        public string AppSettingsUpdated => AppSettings + SPACECHAR + Updated;
        public string AssignmentsAndDuties => Assignments + SPACECHAR + And + SPACECHAR + Duties;
        /// <summary>
        /// Qualifier pattern: the base word, then SPACECHAR, then the qualifier inside literal
        /// parentheses. If Assignments is "X" and Other is "Y", the result is "X" + SPACECHAR +
        /// "(Y)". The next four properties follow the same pattern.
        /// </summary>
        public string AssignmentsOther => Assignments + SPACECHAR + "(" + Other + ")";
        public string AssignmentPublicTalk => Assignment + SPACECHAR + "(" + PublicTalk + ")";
        public string AssignmentsPublicTalks => Assignments + SPACECHAR + "(" + PublicTalks + ")";
        public string AssignmentsWeekend => Assignments + SPACECHAR + "(" + Weekend + ")";
        public string AssignmentsFieldService => Assignments + SPACECHAR + "(" + FieldService + ")";
        /// <summary>
        /// Parentheses only, with no separator and no other word.
        /// </summary>
        public string AssistantWithBrackets => "(" + Assistant + ")";
        public string AtHomeButton => AtHome + SPACECHAR + "(" + Button + ")";
        public string AutoAssignHowOften => AutoAssign + SPACECHAR + HowOften;
        /// <summary>
        /// Uses the literal " (" instead of SPACECHAR before the parenthesis. The gap here is
        /// therefore fixed whatever SPACECHAR holds. CircuitOverseerVisitCOBE,
        /// CircuitOverseerVisitSecretary, CircuitOverseerVisitServiceOverseer,
        /// CongregationEverything and LocationsAddresses do the same.
        /// </summary>
        public string BibleStudiesTotal => BibleStudies + " (" + Total + ")";
        public string CBSReader => CongregationBibleStudyAbbreviation + SPACECHAR + Reader;
        /// <summary>
        /// Mixes a literal ", " between the first two parts with SPACECHAR around And. The other
        /// list-style labels follow this pattern.
        /// </summary>
        public string CircuitsCongregationsAndSpeakers => Circuits + ", " + Congregations + SPACECHAR + And + SPACECHAR + Speakers;
        public string CircuitOverseerVisitCOBE => CircuitOverseerVisit + " (" + CoordinatorOfBodyOfEldersAbbreviation + ")";
        public string CircuitOverseerVisitSecretary => CircuitOverseerVisit + " (" + Secretary + ")";
        public string CircuitOverseerVisitServiceOverseer => CircuitOverseerVisit + " (" + ServiceOverseer + ")";
        public string CleaningAndGardenCare => Cleaning + SPACECHAR + And + SPACECHAR + GardenCare;
        public string ClearAssignments => Clear + SPACECHAR + Assignments;
        public string CLMSchedule => ChristianLifeMinistryAbbreviation + SPACECHAR + Schedule;
        public string CLMSchedules => ChristianLifeMinistryAbbreviation + SPACECHAR + Schedules;
        public string CLMAssignment => ChristianLifeMinistryAbbreviation + SPACECHAR + Assignment;
        public string CLMAssignments => ChristianLifeMinistryAbbreviation + SPACECHAR + Assignments;
        public string CongregationAnnouncementsUpdated => CongregationAnnouncements + SPACECHAR + Updated;
        public string CongregationDocumentsUpdated => CongregationDocuments + SPACECHAR + Updated;
        public string CongregationDuty => Congregation + SPACECHAR + Duty;
        public string CongregationEverything => Congregation + " (" + Everything + ")";
        public string CongregationBronze => Congregation + SPACECHAR + Bronze;
        public string CongregationSilver => Congregation + SPACECHAR + Silver;
        public string CongregationGold => Congregation + SPACECHAR + Gold;
        public string CongregationAndSpeakers => Congregation + SPACECHAR + And + SPACECHAR + Speakers;
        public string CongregationsAndSpeakers => Congregations + SPACECHAR + And + SPACECHAR + Speakers;
        /// <summary>
        /// Built on the computed CongregationsAndSpeakers, so reading it concatenates four pieces.
        /// Any change to And or Speakers shows up here too.
        /// </summary>
        public string CongregationsAndSpeakersLogs => CongregationsAndSpeakers + SPACECHAR + Logs;
        public string CongregationNotifications => Congregation + SPACECHAR + Notifications;
        /// <summary>
        /// Joins with a literal single space instead of SPACECHAR.
        /// </summary>
        public string CongregationPINError => CongregationPIN + " " + Error;
        public string CongregationSharingOverview => CongregationSharing + SPACECHAR + Overview;
        public string CongregationSharingProblems => CongregationSharing + SPACECHAR + Problems;
        public string CongregationSharingQuestions => CongregationSharing + SPACECHAR + Questions;
        public string CongregationSharingNotEnabled => CongregationSharing + SPACECHAR + NotEnabled;
        public string CongregationSharingNotAvailable => CongregationSharing + SPACECHAR + NotAvailable;
        public string CopyFieldServiceMeetings => Copy + SPACECHAR + FieldServiceMeetings;
        public string CopyShifts => Copy + SPACECHAR + Shifts;
        public string COVisitActivity => COVisit + SPACECHAR + Activity;
        public string COVisitActivities => COVisit + SPACECHAR + Activities;
        public string DeletePerson => Delete + SPACECHAR + Person;
        public string DeletePublicWitnessingLocation => Delete + SPACECHAR + PublicWitnessingLocation;
        public string DeleteRequest => Delete + SPACECHAR + Request;
        public string DeleteTerritory => Delete + SPACECHAR + Territory;
        /// <summary>
        /// Uses a literal " / " separator.
        /// </summary>
        public string DinersOthers => Diners + " / " + Other;
        public string DisableApp => Disable + SPACECHAR + "App";
        public string DocumentsAndLetters => Documents + SPACECHAR + And + SPACECHAR + Letters;
        public string DoNotCallButton => DoNotCall + SPACECHAR + "(" + Button + ")";
        public string DutiesCleaningGardenCare => Duties + ", " + Cleaning + ", " + GardenCare;
        public string DutiesAndCleaning => Duties + SPACECHAR + And + SPACECHAR + Cleaning;
        public string EditCircuits => Edit + SPACECHAR + Circuits;
        public string EldersAndMS => Elders + SPACECHAR + And + SPACECHAR + MinisterialServantAbbreviation;
        /// <summary>
        /// The "2" suffix is a fixed literal after SPACECHAR.
        /// </summary>
        public string Email2 => Email + SPACECHAR + "2";
        public string EmailLogs => Email + SPACECHAR + Logs;
        public string EmailTemplate => Email + SPACECHAR + Template;
        public string EmailvCard => Email + SPACECHAR + vCard;
        public string EmailOtherGroup => Email + SPACECHAR + OtherGroup;
        public string EmailFieldServiceGroup => Email + SPACECHAR + FieldServiceGroup;
        /// <summary>
        /// A bare "/" with no surrounding separator.
        /// </summary>
        public string EnableDisable => Enable + "/" + Disable;
        public string EnableNWPublisherApp => Enable + SPACECHAR + NWPublisherApp;
        /// <summary>
        /// These three variants share the EveryoneWithCLMAssignments prefix and differ only in the
        /// parenthesised qualifier.
        /// </summary>
        public string EveryoneWithCLMAssignmentsAll => EveryoneWithCLMAssignments + SPACECHAR + "(" + All + ")";
        public string EveryoneWithCLMAssignmentsSchool => EveryoneWithCLMAssignments + SPACECHAR + "(" + School + ")";
        public string EveryoneWithCLMAssignmentsNonSchool => EveryoneWithCLMAssignments + SPACECHAR + "(" + NonSchool + ")";
        public string ExportDuties => Export + SPACECHAR + Duties;
        public string ExportMaintenanceTasks => Export + SPACECHAR + MaintenanceTasks;
        public string ExportNeighborCongregations => Export + SPACECHAR + NeighborCongregations;
        public string ExportNeighborCongregationsAndPublicSpeakers => Export + SPACECHAR + NeighborCongregationsAndPublicSpeakers;
        public string ExportPersonLocationData => Export + SPACECHAR + PersonLocationData;
        public string ExportTerritories => Export + SPACECHAR + Territories;
        public string FieldServiceAndPublicWitnessing => FieldService + SPACECHAR + And + SPACECHAR + PublicWitnessing;
        public string FieldServiceLocation => FieldService + SPACECHAR + Location;
        public string FieldServiceLocations => FieldService + SPACECHAR + Locations;
        public string FieldServiceTemplate => FieldService + SPACECHAR + Template;
        /// <summary>
        /// The From labels all put From, then SPACECHAR, then a single source name. FromCSVFile
        /// reads CSV rather than a property named after the file.
        /// </summary>
        public string FromAlba => From + SPACECHAR + Alba;
        public string FromCLMExplorer => From + SPACECHAR + CLMExplorer;
        public string FromCSVFile => From + SPACECHAR + CSV;
        public string FromDeckhand => From + SPACECHAR + Deckhand;
        public string FromGoogleKML => From + SPACECHAR + GoogleKML;
        public string FromHourglass => From + SPACECHAR + Hourglass;
        public string FromKHS => From + SPACECHAR + KHS;
        public string FromMultiTerr => From + SPACECHAR + MultiTerr;
        public string FromOnlineTerritoryManager => From + SPACECHAR + OnlineTerritoryManager;
        public string FromTerritoryAssistant => From + SPACECHAR + TerritoryAssistant;
        public string FromTerritoryHelper => From + SPACECHAR + TerritoryHelper;
        public string FromTSWin => From + SPACECHAR + TSWin;
        public string FromTa1ks => From + SPACECHAR + Ta1ks;
        /// <summary>
        /// Help paths join menu levels with a literal " &gt; ". The two-level NWPublisherApp paths
        /// below repeat the same separator for a third level.
        /// </summary>
        public string HelpBetaVersionTesting => Help + " > " + BetaVersion;
        public string HelpCongregationSharing => Help + " > " + CongregationSharing;
        public string HelpContactUs => Help + " > " + ContactUs;
        public string HelpNWPublisherApp => Help + " > " + NWPublisherApp;
        public string HelpNWPublisherAppQuestions => Help + " > " + NWPublisherApp + " > " + Questions;
        public string HelpNWPublisherAppProblems => Help + " > " + NWPublisherApp + " > " + Problems;
        public string HelpPublicSpeakerSharing => Help + " > " + PublicSpeakerSharing;
        /// <summary>
        /// A two-line label: Hours, then Environment.NewLine, then the
        /// S21IfPioneerOrFieldMissionary text.
        /// </summary>
        public string HoursIfPioneerOrFieldMissionary => Hours + Environment.NewLine + S21IfPioneerOrFieldMissionary;
        public string IncludeEmergencyContacts => Include + SPACECHAR + EmergencyContacts;
        public string IncludePublisherReports => Include + SPACECHAR + PublisherReports;
        /// <summary>
        /// Nests the computed CLMSchedule, so it reads ChristianLifeMinistryAbbreviation as well as
        /// Import and Schedule.
        /// </summary>
        public string ImportCLMSchedule => Import + SPACECHAR + CLMSchedule;
        public string ImportDuties => Import + SPACECHAR + Duties;
        public string ImportEmergencyContacts => Import + SPACECHAR + EmergencyContacts;
        public string ImportMaintenanceTasks => Import + SPACECHAR + MaintenanceTasks;
        public string ImportNeighborCongregations => Import + SPACECHAR + NeighborCongregations;
        public string ImportNeighborCongregationsAndPublicSpeakers => Import + SPACECHAR + NeighborCongregationsAndPublicSpeakers;
        public string ImportOrExportFieldService => ImportOrExport + SPACECHAR + FieldService;
        public string ImportPersonsAndPublisherRecords => ImportPersons + SPACECHAR + And + SPACECHAR + PublisherRecords;
        public string ImportFieldServiceReports => Import + SPACECHAR + FieldServiceReports;
        public string ImportTerritories => Import + SPACECHAR + Territories;
        /// <summary>
        /// Appends a fixed literal suffix after SPACECHAR. That suffix does not come from any
        /// property, so loading other text leaves it unchanged.
        /// </summary>
        public string InfirmSFL => InfirmPioneer + SPACECHAR + "(sfg 14:9)";
        /// <summary>
        /// Uses a literal " | " separator.
        /// </summary>
        public string InPersonOnline => InPerson + " | " + Online;
        public string InstallingOrUpdating => Installing + SPACECHAR + Or + SPACECHAR + Updating;
        public string InstallingNWScheduler => Installing + SPACECHAR + ProgramName;
        public string InstallOnAppleMacHelp => InstallOnAppleMac + SPACECHAR + Help;
        public string LiteratureRequestsRecurring => LiteratureRequests + SPACECHAR + Recurring;
        /// <summary>
        /// The digit suffixes are literals preceded by a literal space rather than SPACECHAR.
        /// </summary>
        public string LivingAsChristiansShort1 => LivingAsChristiansShort + " 1";
        public string LivingAsChristiansShort2 => LivingAsChristiansShort + " 2";
        public string LivingAsChristiansShort3 => LivingAsChristiansShort + " 3";
        public string LoadAppLogs => Load + SPACECHAR + AppLogs;
        public string LocationsAddresses => Locations + " (" + Addresses + ")";
        public string LoginToNWScheduler => LoginTo + SPACECHAR + ProgramName;
        public string MaintenanceTaskCategory => MaintenanceTask + SPACECHAR + Category;
        public string MaintenanceTaskCategories => MaintenanceTask + SPACECHAR + Categories;
        public string MidweekMeetingAttendance => Midweek + SPACECHAR + MeetingAttendance;
        /// <summary>
        /// Each option number is hard-coded in its own literal prefix ("2. " to "6. "), so
        /// reordering or inserting an option means editing these literals by hand.
        /// </summary>
        public string MeetingWorkbookDataNotAvailableOption2 => "2. " + CheckForUpdates;
        public string MeetingWorkbookDataNotAvailableOption3 => "3. " + RefreshMeetingData;
        public string MeetingWorkbookDataNotAvailableOption4 => "4. " + ImportMeetingWorkbookEPUB;
        public string MeetingWorkbookDataNotAvailableOption5 => "5. " + CreateMeetingDataFromAnotherLanguage;
        public string MeetingWorkbookDataNotAvailableOption6 => "6. " + ManuallyCreateMeetingData;
        public string NewPublicWitnessingLocation => New + SPACECHAR + PublicWitnessingLocation;
        public string NewTerritory => New + SPACECHAR + Territory;
        public string NotHomeButton => NotHome + SPACECHAR + "(" + Button + ")";
        public string NWPublisherAppDisplay => NWPublisherApp + SPACECHAR + Display;
        public string NWPublisherAppNotAvailable => NWPublisherApp + SPACECHAR + NotAvailable;
        public string NWPublisherAppQuickSteps => NWPublisherApp + SPACECHAR + QuickSteps;
        public string NWPublisherAppRegionChanged => NWPublisherApp + SPACECHAR + RegionChanged;
        public string NWPublisherAppSettings => NWPublisherApp + SPACECHAR + Settings;
        public string NWPublisherAppSummary => NWPublisherApp + SPACECHAR + Summary;
        public string NWPublisherAppWebsite => NWPublisherApp + SPACECHAR + Website;
        /// <summary>
        /// The three NWScheduler labels read ProgramName at run time. Their property names stay the
        /// same whatever ProgramName holds.
        /// </summary>
        public string NWSchedulerEmailServer => ProgramName + SPACECHAR + EmailServer;
        public string NWSchedulerPassword => ProgramName + SPACECHAR + Password;
        public string NWSchedulerWebsite => ProgramName + SPACECHAR + Website;
        public string NeighborCongregationsAndPublicSpeakers => NeighborCongregations + SPACECHAR + And + SPACECHAR + PublicSpeakers;
        public string NotificationsError => Notifications + SPACECHAR + Error;
        /// <summary>
        /// Built on the computed LiteratureRequestsRecurring, so this label is Other, then
        /// SPACECHAR, then LiteratureRequests, then SPACECHAR, then Recurring.
        /// </summary>
        public string OtherLiteratureRequestsRecurring => Other + SPACECHAR + LiteratureRequestsRecurring;
        /// <summary>
        /// Same qualifier pattern as AssignmentsOther, with InOrderOfPreference inside the literal
        /// parentheses.
        /// </summary>
        public string OutlineInOrderOfPreference => Outline + SPACECHAR + "(" + InOrderOfPreference + ")";
        public string PasswordProtectNWScheduler => PasswordProtect + SPACECHAR + ProgramName;
        public string PasteFieldServiceMeetings => Paste + SPACECHAR + FieldServiceMeetings;
        public string PasteShifts => Paste + SPACECHAR + Shifts;
        public string PersonAssign => Person + SPACECHAR + Assign;
        public string PersonAwayPeriods => Person + SPACECHAR + AwayPeriods;
        public string PersonContactInformation => Person + SPACECHAR + ContactInformation;
        public string PersonID => Person + SPACECHAR + ID;
        public string PersonSpiritual => Person + SPACECHAR + Spiritual;
        public string PersonsHelp => Persons + SPACECHAR + Help;
        public string PrepareAndSend => Prepare + SPACECHAR + And + SPACECHAR + Send;
        public string PrintingAndEmailing => Printing + SPACECHAR + And + SPACECHAR + Emailing;
        public string PrintAppPersons => Print + SPACECHAR + AppPersons;
        public string PrintCircuitOverseerReport => Print + SPACECHAR + CircuitOverseerReport;
        public string PrintCircuitOverseerVisitSchedule => Print + SPACECHAR + CircuitOverseerVisitSchedule;
        /// <summary>
        /// Reads the S21CongregationPublisherRecords property. PrintMeetingAttendanceRecords reads
        /// S88MeetingAttendanceRecords. The prefixes belong to those property names as they stand.
        /// </summary>
        public string PrintCongregationPublisherRecords => Print + SPACECHAR + S21CongregationPublisherRecords;
        public string PrintContactInformationForAllPublishers => Print + SPACECHAR + ContactInformationForAllPublishers;
        public string PrintDetailsHostShepherdingMeals => Print + SPACECHAR + DetailsHostShepherdingMeals;
        public string PrintCOListScheduledFieldMinistry => Print + SPACECHAR + COListScheduledFieldMinistry;
        public string PrintMeetingAttendanceRecords => Print + SPACECHAR + S88MeetingAttendanceRecords;
        public string PrintTerritoryAssignmentRecords => Print + SPACECHAR + TerritoryAssignmentRecords;
        /// <summary>
        /// The two PublisherRecords variants differ only in the parenthesised qualifier, All or
        /// Group.
        /// </summary>
        public string PublisherRecordsAll => PublisherRecords + SPACECHAR + "(" + All + ")";
        public string PublisherRecordsGroup => PublisherRecords + SPACECHAR + "(" + Group + ")";
        /// <summary>
        /// Joins the abbreviation with SPACECHAR and no parentheses, unlike
        /// CircuitOverseerVisitCOBE, which puts the same abbreviation inside literal parentheses.
        /// </summary>
        public string PublicSpeakerCOBE => PublicSpeaker + SPACECHAR + CoordinatorOfBodyOfEldersAbbreviation;
        public string PublicSpeakerSearch => PublicSpeaker + SPACECHAR + Search;
        #endregion
    }
}
