/*
 * Exposes a large set of string properties on a ProgramUI instance, one per piece of text, with no
 * behaviour beyond storing or returning a string. Five card-name properties have only a getter and
 * return a fixed literal, so they need no setup and cannot be changed. Every other property is
 * auto-implemented, with a public getter and setter. Each has its own hidden field on the
 * instance, starts as null and holds whatever string was last assigned. No property reads or
 * derives from another, so the only order that matters is that a value must be assigned before a
 * reader can expect anything but null.
 */
using JW_Scheduler;
using JW_Scheduler.Helpers;
using System.Windows;

namespace JW_Scheduler.UI_Objects
{
    public partial class ProgramUI
    {
        #region INITIAL CAPS FOR EACH WORD

        #region CARDS

        /// <summary>
        /// Getter-only, with no backing field: each read runs the return statement and yields the
        /// string literal. The language interns string literals, so two reads, or reads on two
        /// different instances, give the very same reference. With no setter, an assignment to Visa
        /// does not compile, and the value never depends on any other state of the object.
        /// </summary>
        public string Visa { get { return "Visa"; } }

        /// <summary>
        /// The value matches the property name exactly: both are 10 characters with the same
        /// capitalisation. It is written as one word with a lowercase c, so code that builds or
        /// compares this text must use that exact single-word spelling.
        /// </summary>
        public string Mastercard { get { return "Mastercard"; } }

        /// <summary>
        /// Here the value differs from the property name. nameof(GooglePay) gives "GooglePay", 9
        /// characters, while the getter returns "Google Pay", 10 characters because of the space.
        /// Any lookup or comparison keyed on the property name will therefore not match the
        /// displayed text.
        /// </summary>
        public string GooglePay { get { return "Google Pay"; } }

        /// <summary>
        /// Follows the same pattern as GooglePay. The name AmericanExpress has 15 characters and
        /// the returned value has 16, with a space between the two capitalised words, so the name
        /// and the text are not interchangeable in string comparisons.
        /// </summary>
        public string AmericanExpress { get { return "American Express"; } }

        /// <summary>
        /// A single word whose value equals the property name. Like the other card entries it is
        /// fixed as written and is not affected by any of the settable properties that follow.
        /// </summary>
        public string Diners { get { return "Diners"; } }

        #endregion

        /// <summary>
        /// An auto-implemented property: a private field starts as null, the getter returns that
        /// field and the setter stores the given string without checks. On a new instance, reading
        /// AccountsServant yields null, so string.IsNullOrEmpty(AccountsServant) is true and
        /// AccountsServant.Length throws NullReferenceException until something assigns a value.
        /// </summary>
        public string AccountsServant { get; set; }
        /// <summary>
        /// The setters perform no validation, trimming or case change, so the per-word
        /// capitalisation named by the enclosing region is not enforced. Assigning "accompanying
        /// brother" stores and returns exactly that lowercase text.
        /// </summary>
        public string AccompanyingBrother { get; set; }
        /// <summary>
        /// These setters raise no change notification of their own. A reader that already took the
        /// old value keeps the old reference after a new assignment, because strings are immutable
        /// and the setter only changes which object the field points to.
        /// </summary>
        public string ActiveBrothers { get; set; }
        public string AllAssignmentsAndDutiesByPerson { get; set; }
        /// <summary>
        /// The All-prefixed properties and their unprefixed counterparts, such as AllCircuits and
        /// Circuits, are stored separately. Setting one leaves the other unchanged, so each must be
        /// assigned on its own.
        /// </summary>
        public string AllCategories { get; set; }
        public string AllCircuits { get; set; }
        public string AllMeetings { get; set; }
        public string AllNonSchoolParts { get; set; }
        public string AllOtherElders { get; set; }
        public string AllSchools { get; set; }
        public string AllSchoolParts { get; set; }
        public string AllTerritories { get; set; }
        /// <summary>
        /// Announcement here and Announcements in the later run are two distinct properties with
        /// independent fields. Nothing links the singular and plural forms, so updating one text
        /// never updates the other.
        /// </summary>
        public string Announcement { get; set; }
        public string AnnouncementsLettersNotes { get; set; }
        public string AnnualItems { get; set; }
        public string Anointed { get; set; }
        public string AnySchoolPart { get; set; }
        public string AppointedBrothers { get; set; }
        public string ApprovedAssignmentsAndDutiesByPerson { get; set; }
        /// <summary>
        /// ApprovedAssignmentsAndDutiesByPerson and ApprovedCLMAssignmentsByPerson are separate
        /// entries even though their names overlap. The getters and setters never inspect, split or
        /// combine property names.
        /// </summary>
        public string ApprovedCLMAssignmentsByPerson { get; set; }
        /// <summary>
        /// A Short variant such as ApplyYourselfToTheFieldMinistryShort is not produced by
        /// truncating or abbreviating the full text. It has its own field, so changing the long
        /// text leaves the short one as it was, and either may be null while the other is set.
        /// </summary>
        public string ApplyYourselfToTheFieldMinistry { get; set; }
        public string ApplyYourselfToTheFieldMinistryShort { get; set; }
        public string AssignmentSlips { get; set; }
        public string Attendant { get; set; }
        public string Attendants { get; set; }
        public string AttendantsServant { get; set; }
        public string AudioVideoSupportCoordinator { get; set; }
        /// <summary>
        /// Auxiliary1Short and Auxiliary2Short are two independent strings, as are
        /// AuxiliaryClassroom1 and AuxiliaryClassroom2. No digit is formatted into the text, so
        /// each value must be assigned in full.
        /// </summary>
        public string Auxiliary1Short { get; set; }
        public string Auxiliary2Short { get; set; }
        public string AuxiliaryClassroom { get; set; }
        public string AuxiliaryClassroom1 { get; set; }
        public string AuxiliaryClassroom2 { get; set; }
        public string AuxiliaryClassroomCounselor { get; set; }
        public string AuxiliaryClassroomCounselorShort { get; set; }
        public string AuxiliaryCounselor { get; set; }
        public string AuxiliaryPioneer { get; set; }
        public string AuxiliaryPioneers { get; set; }
        public string AuxOnly { get; set; }
        /// <summary>
        /// These properties return only stored text. No averaging happens in them, and reading them
        /// involves no attendance figures or other calculation.
        /// </summary>
        public string AverageMeetingAttendance { get; set; }
        public string AverageWeekendMeetingAttendance { get; set; }
        /// <summary>
        /// Baptised, Baptised1Year and BaptisedMonths, and further on BaptismDate and
        /// DateOfBaptism, each keep their own value. An empty string assigned to one of them is
        /// stored as given and stays distinct from the initial null.
        /// </summary>
        public string Baptised { get; set; }
        public string Baptised1Year { get; set; }
        public string BaptisedMonths { get; set; }
        public string BaptismDate { get; set; }
        public string BelievingFamilyMembers { get; set; }
        public string BelievingFamilyMembersLivingWithYou { get; set; }
        public string BibleReading { get; set; }
        public string BibleReadingShort { get; set; }
        public string Bibles { get; set; }
        public string BibleStudy { get; set; }
        public string BibleStudies { get; set; }
        public string Books { get; set; }
        public string BrochuresAndBooklets { get; set; }
        public string Brother { get; set; }
        public string Brothers { get; set; }
        /// <summary>
        /// CampaignActive, CampaignAny and CampaignActiveNo are plain text holders, not booleans or
        /// status values. Reading them returns only the stored string and tells nothing about any
        /// campaign's state.
        /// </summary>
        public string Campaign { get; set; }
        public string CampaignActive { get; set; }
        public string CampaignAny { get; set; }
        public string CampaignActiveNo { get; set; }
        public string CampaignStatistics { get; set; }
        public string Campaigns { get; set; }
        public string Cart { get; set; }
        public string CartNumber { get; set; }
        public string Chairman { get; set; }
        public string ChairmanNotes { get; set; }
        public string ChairmanOutline { get; set; }
        public string Circuit { get; set; }
        public string Circuits { get; set; }
        public string CircuitAssembly { get; set; }
        public string CircuitCode { get; set; }
        public string CircuitName { get; set; }
        /// <summary>
        /// Each CircuitOverseer-prefixed entry is an independent field on the instance. C# rejects
        /// two members of the same name in one class, partial declarations included, so a new name
        /// must not reuse any existing property name in ProgramUI.
        /// </summary>
        public string CircuitOverseer { get; set; }
        public string CircuitOverseerCopy { get; set; }
        public string CircuitOverseersWife { get; set; }
        public string CircuitOverseerReport { get; set; }
        public string CircuitOverseerTalk { get; set; }
        public string CircuitOverseerVersion { get; set; }
        public string CircuitOverseerVisit { get; set; }
        public string CircuitOverseerVisitActivities { get; set; }
        public string CircuitOverseerVisitSchedule { get; set; }
        public string CLMStudent { get; set; }
        public string CLMStudents { get; set; }
        public string ClosingPrayer { get; set; }
        public string ClosingSong { get; set; }
        public string ComparisonPeriod { get; set; }
        public string Conductor { get; set; }
        public string ConductFieldServiceMeetings { get; set; }
        /// <summary>
        /// Each Congregation-prefixed entry is set and read on its own. Two ProgramUI instances
        /// keep separate values, so assigning CongregationName on one object has no effect on
        /// another, unlike the fixed card names, which are identical for every instance.
        /// </summary>
        public string Congregation { get; set; }
        public string CongregationID { get; set; }
        public string Congregations { get; set; }
        public string CongregationsInCircuit { get; set; }
        public string CongregationAdministrator { get; set; }
        public string CongregationAdministrators { get; set; }
        public string CongregationAdministration { get; set; }
        public string CongregationAlreadyExists { get; set; }
        public string CongregationAnalysisReport { get; set; }
        public string CongregationAnnouncement { get; set; }
        public string CongregationAnnouncements { get; set; }
        public string CongregationAssignments { get; set; }
        public string CongregationBibleStudy { get; set; }
        public string CongregationCalendar { get; set; }
        public string CongregationData { get; set; }
        public string CongregationDetails { get; set; }
        public string CongregationDocument { get; set; }
        public string CongregationDocuments { get; set; }
        public string CongregationEvent { get; set; }
        public string CongregationEvents { get; set; }
        public string CongregationEventsUpdated { get; set; }
        public string CongregationFieldServiceReportS1 { get; set; }
        public string CongregationFieldServiceReports { get; set; }
        public string CongregationFieldServiceSummary { get; set; }
        public string CongregationForCircuitOverseer { get; set; }
        public string CongregationInformation { get; set; }
        public string CongregationLanguage { get; set; }
        public string CongregationLicenseActive { get; set; }
        public string CongregationMeetings { get; set; }
        public string CongregationName { get; set; }
        public string CongregationNotes { get; set; }
        public string CongregationNotYetShared { get; set; }
        /// <summary>
        /// CongregationNotExist1, CongregationNotExist2 and CongregationNotExist3 are three
        /// unrelated properties as far as these accessors go. Nothing joins them, so code that
        /// shows them together must read and combine each value itself.
        /// </summary>
        public string CongregationNotExist1 { get; set; }
        public string CongregationNotExist2 { get; set; }
        public string CongregationNotExist3 { get; set; }
        public string CongregationLanguageChangeReminder { get; set; }
        public string CongregationNumber { get; set; }
        public string CongregationSharingPasswordIncorrectMessage1 { get; set; }
        public string CongregationSharingPassword { get; set; }
        public string CongregationOverview { get; set; }
        public string CongregationPerson { get; set; }
        public string CongregationPIN { get; set; }
        public string CongregationPINIncorrect { get; set; }
        public string CongregationPublisherRecord { get; set; }
        public string CongregationPublisherRecords { get; set; }
        public string CongregationResponsibilities { get; set; }
        public string CongregationResponsibilitiesByPerson { get; set; }
        public string CongregationSharing { get; set; }
        public string CongregationSharingProblem { get; set; }
        public string CongregationSummary { get; set; }
        public string Continuous { get; set; }
        public string ContinuousAuxiliary { get; set; }
        public string Convention { get; set; }
        public string Coordinator { get; set; }
        public string CoordinatorOfTheBodyOfElders { get; set; }
        /// <summary>
        /// The CO-prefixed names, such as COPartner and COVisit, have fields separate from the
        /// spelled-out CircuitOverseer entries. The abbreviated and full forms can therefore hold
        /// different text at the same time.
        /// </summary>
        public string COListScheduledFieldMinistry { get; set; }
        public string COPartner { get; set; }
        public string COPartners { get; set; }
        public string COWifePartner { get; set; }
        public string COWifePartners { get; set; }
        public string COVisit { get; set; }
        public string Counselor { get; set; }
        public string CreateMyCircuit { get; set; }
        public string DateOfBaptism { get; set; }
        public string DeleteCircuit { get; set; }
        public string DeleteCongregation { get; set; }
        public string DeleteMeetingData { get; set; }
        public string Demo { get; set; }
        public string DetailsHostShepherdingMeals { get; set; }
        public string DidNotShareInMinistry { get; set; }
        public string DifferentAPs { get; set; }
        public string DiggingForSpiritualGemsShort { get; set; }
        public string Discussion { get; set; }
        public string DoesNotReportHere { get; set; }
        public string DoNotCalls { get; set; }
        /// <summary>
        /// Singular and plural pairs such as Elder and Elders each need their own value. Reading
        /// the plural never falls back to the singular when it is null.
        /// </summary>
        public string Elder { get; set; }
        public string Elders { get; set; }
        public string EldersAndMSMeeting { get; set; }
        public string EventName { get; set; }
        public string ExplainingYourBeliefs { get; set; }
        /// <summary>
        /// Declaration order does not change how any property behaves, so a new entry placed
        /// anywhere in the list works the same. The list is kept roughly alphabetical only for
        /// finding names.
        /// </summary>
        public string FieldService { get; set; }
        public string FieldServiceAndMeetingAttendance { get; set; }
        public string FieldServiceAssignmentsPersonList { get; set; }
        public string FieldServiceConductor { get; set; }
        public string FieldServiceGroup { get; set; }
        public string FieldServiceGroups { get; set; }
        public string FieldServiceMeeting { get; set; }
        public string FieldServiceMeetings { get; set; }
        public string FieldServiceNotScheduled { get; set; }
        public string FieldServicePrayers { get; set; }
        public string FieldServiceReport { get; set; }
        public string FieldServiceReports { get; set; }
        public string FieldServiceReportNotReceived { get; set; }
        public string FieldServiceSchedule { get; set; }
        public string FieldServiceSchedules { get; set; }
        public string FieldServiceTemplates { get; set; }
        public string FollowingUp { get; set; }
        public string ForCircuitOverseer { get; set; }
        public string ForCOVisit { get; set; }
        public string GuestCongregations { get; set; }
        public string Group { get; set; }
        public string Groups { get; set; }
        public string GroupsAndFamilies { get; set; }
        public string GroupByFamily { get; set; }
        public string GroupByFieldServiceGroup { get; set; }
        public string GroupArrangements { get; set; }
        public string GroupAssistant { get; set; }
        public string GroupAssistants { get; set; }
        public string GroupOverseer { get; set; }
        public string GroupOverseers { get; set; }
        public string GroupServant { get; set; }
        public string GroupsPerPage { get; set; }
        public string GroupType { get; set; }
        public string GroupFieldServiceReportsCollection { get; set; }
        public string GroupFieldServiceSummary { get; set; }
        public string History { get; set; }
        /// <summary>
        /// Inactive here and Active in the later run are independent, as are Unbaptised and
        /// Baptised. Neither value is derived from the other, and assigning one does not clear or
        /// fill its counterpart.
        /// </summary>
        public string Inactive { get; set; }
        public string InitialCall { get; set; }
        public string Irregular { get; set; }
        public string IrregularPublishers { get; set; }
        public string JWorgRequested { get; set; }
        public string Key { get; set; }
        public string KeyPerson { get; set; }
        public string KingdomHall { get; set; }
        public string KingdomHallAddress { get; set; }
        public string KingdomHallKey { get; set; }
        public string KingdomHallServant { get; set; }
        /// <summary>
        /// KHOperatingCommittee and KingdomHallOperatingCommittee are two fields, not an alias. A
        /// caller that reads one name gets null if only the other was assigned.
        /// </summary>
        public string KHOperatingCommittee { get; set; }
        public string KingdomHallOperatingCommittee { get; set; }
        public string LanguageCode { get; set; }
        public string LanguageGroup { get; set; }
        public string LanguageGroups { get; set; }
        public string LanguageGroupInformation { get; set; }
        public string LanguageGroupOnly { get; set; }
        /// <summary>
        /// The extra space before the accessor braces here, and on ServiceOverseer further down, is
        /// whitespace only. These properties behave like every other auto-property in the list.
        /// </summary>
        public string LifeAndMinistryMeeting  { get; set; }
        public string LifeAndMinistryMeetingAssignments { get; set; }
        public string LifeAndMinistryMeetingNotScheduled { get; set; }
        public string LifeAndMinistryMeetingOverseer { get; set; }
        public string LifeAndMinistryMeetingSchedule { get; set; }
        public string LifeAndMinistryMeetingStudent { get; set; }
        public string Literature { get; set; }
        public string LiteratureItem { get; set; }
        public string LiteratureItems { get; set; }
        public string LiteratureRequest { get; set; }
        public string LiteratureRequests { get; set; }
        public string LiteratureServant { get; set; }
        /// <summary>
        /// LivingAsChristians and LivingAsChristiansShort may be assigned in either order, because
        /// neither setter reads the other.
        /// </summary>
        public string LivingAsChristians { get; set; }
        public string LivingAsChristiansShort { get; set; }
        public string LivingPart { get; set; }
        public string LivingParts { get; set; }
        public string LocalDownloadLog { get; set; }
        public string LocalNeed { get; set; }
        public string LocalNeeds { get; set; }
        public string LocalNeedsParts { get; set; }
        /// <summary>
        /// ScheduledLocalNeeds sits out of alphabetical order among the LocalNeed entries. Its
        /// position has no bearing on its value or behaviour.
        /// </summary>
        public string ScheduledLocalNeeds { get; set; }
        public string LocalOnly { get; set; }
        public string LocalPublicSpeaker { get; set; }
        public string LocalPublicTalk { get; set; }
        public string Main { get; set; }
        public string MainHall { get; set; }
        public string MainOnly { get; set; }
        public string MakingDisciples { get; set; }
        public string Meeting { get; set; }
        public string Meetings { get; set; }
        public string MeetingAttendance { get; set; }
        public string MeetingAttendanceOnly { get; set; }
        public string MeetingAttendanceRecord { get; set; }
        public string MeetingAttendanceRecords { get; set; }
        public string MeetingDayChange { get; set; }
        public string MeetingSchedules { get; set; }
        public string Memorial { get; set; }
        /// <summary>
        /// The Midweek and Weekend entries, including the Day and Time ones, store strings only.
        /// The getters return the assigned text, not a DayOfWeek or TimeSpan, and nothing converts
        /// between those types here.
        /// </summary>
        public string Midweek { get; set; }
        public string MidweekCleaning { get; set; }
        public string MidweekDuties { get; set; }
        public string MidweekMeeting { get; set; }
        public string MidweekMeetingSchedule { get; set; }
        public string MidweekMeetingDay { get; set; }
        public string MidweekMeetingTime { get; set; }
        public string MinisterialServant { get; set; }
        public string MinisterialServants { get; set; }
        public string MyCircuit { get; set; }
        public string MyCircuits { get; set; }
        public string MyCongregationResponsibilities { get; set; }
        public string NewCircuit { get; set; }
        /// <summary>
        /// NilReport, NoReport and ZeroHourReports are separate text entries. Reading any of them
        /// returns only its own stored text and involves no count or condition that would pick one
        /// over another.
        /// </summary>
        public string NilReport { get; set; }
        public string NonAppointedActiveBrothers { get; set; }
        public string NonSchool { get; set; }
        public string NonSchoolParts { get; set; }
        public string NonSchoolUsageHistory { get; set; }
        public string NonStudentSlips { get; set; }
        public string NonPublishers { get; set; }
        public string NoReport { get; set; }
        public string NoTerritoriesOverdue { get; set; }
        public string OpenCongregation { get; set; }
        public string OpeningComments { get; set; }
        public string OpeningCommentsCLM { get; set; }
        public string OpeningPrayer { get; set; }
        public string OpeningSong { get; set; }
        public string OtherCongregation { get; set; }
        public string OtherPublicSpeaker { get; set; }
        public string OtherSheep { get; set; }
        public string OtherSpeaker { get; set; }
        public string Outline { get; set; }
        public string Outlines { get; set; }
        public string Overseer { get; set; }
        public string Overseers { get; set; }
        public string PersonalTerritory { get; set; }
        public string PersonDetailedInformation { get; set; }
        public string PersonInformation { get; set; }
        public string PersonInformationCheck { get; set; }
        public string PersonsSpiritualSummary { get; set; }
        public string PersonsWithKingdomHallKey { get; set; }
        public string PersonsWithPrintedPublications { get; set; }
        public string Pioneer { get; set; }
        public string Pioneers { get; set; }
        public string PioneerMeeting { get; set; }
        public string PioneerSchool { get; set; }
        public string Prayer { get; set; }
        public string Prayers { get; set; }
        public string PrintS21PublisherRecordCards { get; set; }
        public string PublicSpeaker { get; set; }
        public string PublicSpeakers { get; set; }
        public string PublicSpeakersFuture { get; set; }
        public string PublicSpeakersExchangeHistory { get; set; }
        public string PublicSpeakersExchangeSummary { get; set; }
        public string PublicSpeakerLocalNotes { get; set; }
        public string PublicSpeakerRequest { get; set; }
        public string PublicSpeakerRequests { get; set; }
        public string PublicSpeakerSharing { get; set; }
        public string PublicSpeakerCongregations { get; set; }
        public string PublicTalk { get; set; }
        public string PublicTalks { get; set; }
        public string PublicTalkAssignments { get; set; }
        public string PublicTalkOutlineAvailability { get; set; }
        public string PublicTalkCoordinator { get; set; }
        /// <summary>
        /// AllPublicTalkCoordinators sits inside the PublicTalk run rather than with the other
        /// All-prefixed names. Like them, it is independent of PublicTalkCoordinator and of
        /// PublicTalkCoordinatorsInReport.
        /// </summary>
        public string AllPublicTalkCoordinators { get; set; }
        public string PublicTalkCoordinatorsInReport { get; set; }
        public string PublicTalkHistory { get; set; }
        public string PublicTalkHistoryByPerson { get; set; }
        public string PublicTalksAway { get; set; }
        public string PublicTalksCombined { get; set; }
        public string PublicTalksLocal { get; set; }
        public string PublicTalksNotScheduled { get; set; }
        public string PublicTalkSchedule { get; set; }
        public string PublicTalkThisWeekend { get; set; }
        public string PublicWitnessing { get; set; }
        public string PublicWitnessingLocation { get; set; }
        public string PublicWitnessingLocations { get; set; }
        public string PublicWitnessingReservation { get; set; }
        public string PublicWitnessingReservations { get; set; }
        public string PublicWitnessingReservationsUpdated { get; set; }
        public string PublicWitnessingLocationsUtilization { get; set; }
        public string PublicWitnessingPublishersReservations { get; set; }
        public string PublicWitnessingSchedule { get; set; }
        public string Publisher { get; set; }
        public string Publishers { get; set; }
        public string PublisherRecord { get; set; }
        public string PublisherRecords { get; set; }
        public string PublisherReport { get; set; }
        public string PublisherReports { get; set; }
        public string PublisherRequested { get; set; }
        public string QualifiedAsUBP { get; set; }
        public string ReactivatedPublishers { get; set; }
        public string Reader { get; set; }
        public string RefreshCongregation { get; set; }
        public string Regular { get; set; }
        public string RegularPioneer { get; set; }
        public string RegularPioneers { get; set; }
        public string RegularPioneerHours { get; set; }
        public string RegularPublishers { get; set; }
        public string RenameCircuit { get; set; }
        public string Reports { get; set; }
        public string ReportsServant { get; set; }
        public string Review { get; set; }
        public string ReturnVisit { get; set; }
        /// <summary>
        /// The digits in S13Terr, S13No and the other S-numbered names belong to the identifiers
        /// only. No getter or setter reads or parses them, and they do not select which text is
        /// returned.
        /// </summary>
        public string S13Terr { get; set; }
        public string S13No { get; set; }
        public string S21CongregationsPublisherRecord { get; set; }
        public string S21IfPioneerOrFieldMissionary { get; set; }
        public string S89NoteToStudent { get; set; }
        public string S89NoteToStudentText2024 { get; set; }
        public string S89HeadingLine1 { get; set; }
        public string S89HeadingLine2 { get; set; }
        public string S140ReviewText { get; set; }
        public string SampleCongregation { get; set; }
        public string SampleCongregationOnly { get; set; }
        public string School { get; set; }
        public string SchoolPart { get; set; }
        public string SchoolParts { get; set; }
        public string SchoolSummary { get; set; }
        public string SchoolUsageHistory { get; set; }
        public string SchoolWorksheets { get; set; }
        public string Servant { get; set; }
        public string ServiceOverseer  { get; set; }
        public string ServiceOverseerVisit { get; set; }
        public string ServiceTalk { get; set; }
        public string ServiceYear { get; set; }
        public string SharedInMinistry { get; set; }
        public string Shepherding { get; set; }
        public string ShepherdingVisits { get; set; }
        public string Sister { get; set; }
        public string Sisters { get; set; }
        public string Slips { get; set; }
        public string Song { get; set; }
        public string Songs { get; set; }
        public string Speakers { get; set; }
        public string Special { get; set; }
        public string SpecialPioneer { get; set; }
        public string SpecialPioneers { get; set; }
        public string SpecialTalk { get; set; }
        public string StartingAConversation { get; set; }
        public string Student { get; set; }
        public string Students { get; set; }
        public string StudentSlips { get; set; }
        public string StudentTalk { get; set; }
        public string StudentAndAssistantSlips { get; set; }
        public string Study { get; set; }
        public string Talk { get; set; }
        public string TalkOutlines { get; set; }
        public string TalkNumber { get; set; }
        public string Territory { get; set; }
        public string Territories { get; set; }
        public string TerritoriesAndAddresses { get; set; }
        public string TerritoriesAssigned { get; set; }
        public string TerritoriesCompleted { get; set; }
        public string TerritoriesNotCompletedDuringPastServiceYear { get; set; }
        public string TerritoriesNotWorkedDuringPastServiceYear { get; set; }
        public string TerritoriesList { get; set; }
        public string TerritoriesListAndMap { get; set; }
        public string TerritoriesOverdue { get; set; }
        public string TerritoryAddresses { get; set; }
        public string TerritoryAreas { get; set; }
        public string TerritoryAssignmentRecords { get; set; }
        public string TerritoryAssignment { get; set; }
        public string TerritoryAssignments { get; set; }
        public string TerritoryBoundary { get; set; }
        /// <summary>
        /// Although these names suggest numeric settings, TerritoryBoundaryOpacity,
        /// TerritoryBoundaryThickness and TerritoryFontSize are strings. An assigned value such as
        /// "0.5" is stored unparsed, and code that needs a number must convert it, for example with
        /// double.TryParse, and handle null.
        /// </summary>
        public string TerritoryBoundaryOpacity { get; set; }
        public string TerritoryBoundaryThickness { get; set; }
        public string TerritoryCard { get; set; }
        public string TerritoryCards { get; set; }
        public string TerritoryCategory { get; set; }
        public string TerritoryCategories { get; set; }
        public string TerritoryCoverage { get; set; }
        public string TerritoryFontSize { get; set; }
        public string TerritoryNotes { get; set; }
        public string TerritoryRequest { get; set; }
        public string TerritoryServant { get; set; }
        public string ToBeGivenIn { get; set; }
        public string Tracts { get; set; }
        public string TreasuresTalk { get; set; }
        public string TreasuresFromGodsWord { get; set; }
        public string TreasuresFromGodsWordShort { get; set; }
        public string Unbaptised { get; set; }
        public string UnbaptisedPublisher { get; set; }
        public string UnbaptisedPublishers { get; set; }
        public string UpdatedSharedCongregation { get; set; }
        public string VideosDVDs { get; set; }
        public string VideoTutorials { get; set; }
        public string Watchtower { get; set; }
        public string WatchtowerStudyConductor { get; set; }
        public string WatchtowerReader { get; set; }
        public string WeekendCleaning { get; set; }
        public string WeekendMeeting { get; set; }
        public string WeekendMeetingDay { get; set; }
        public string WeekendMeetingSchedule { get; set; }
        public string WeekendMeetingSchedules { get; set; }
        public string WeekendMeetingTime { get; set; }
        public string ZeroHourReports { get; set; }
        /// <summary>
        /// ThreeMonths through TwelveMonthAvg come in pairs of a period and an average. The numbers
        /// exist only in the names, and no arithmetic over three, six or twelve months takes place
        /// in these properties.
        /// </summary>
        public string ThreeMonths { get; set; }
        public string ThreeMonthAvg { get; set; }
        public string SixMonths { get; set; }
        public string SixMonthAvg { get; set; }
        public string TwelveMonths { get; set; }
        public string TwelveMonthAvg { get; set; }


        /// <summary>
        /// A second run of auto-properties starts here, alphabetical from Account to Areas. The
        /// blank lines between entries are layout only, and every entry follows the same
        /// null-until-assigned rule as the run above.
        /// </summary>
        public string Account { get; set; }

        public string Acknowledge { get; set; }

        public string ActionRequired { get; set; }

        public string Active { get; set; }

        public string ActivePersons { get; set; }

        public string ActivePublishers { get; set; }

        public string Activity { get; set; }

        public string Activities { get; set; }

        /// <summary>
        /// Short verb-like names such as Add and AddAll are string properties, not methods. Reading
        /// Add returns text and performs no action, and it cannot be invoked.
        /// </summary>
        public string Add { get; set; }

        public string AddAll { get; set; }

        public string AddApartmentNumber { get; set; }

        public string AddEditBoundary { get; set; }

        public string AddEditCongregationBoundary { get; set; }

        public string AddEditLabels { get; set; }

        public string AddFromFile { get; set; }

        public string AddGroup { get; set; }

        public string AddMultipleApartmentNumbers { get; set; }

        public string AddPerson { get; set; }

        public string AddPersons { get; set; }

        public string AddSharedPerson { get; set; }

        public string AddUpdate { get; set; }

        public string Address { get; set; }

        public string Addresses { get; set; }

        public string AddressBeforeApartmentNumber { get; set; }

        public string AddressButtons { get; set; }

        public string AddressDisplay { get; set; }

        public string AddressLanguage { get; set; }

        public string AddressNotesFromPublishers { get; set; }

        public string AddressTypesToInclude { get; set; }

        public string AddressTypesToReset { get; set; }

        public string Additional { get; set; }

        public string AdditionalHelp { get; set; }

        public string Afternoon { get; set; }

        public string Age { get; set; }

        /// <summary>
        /// All, Any and And are single-word entries unrelated to the All- or Any-prefixed
        /// properties. AllGroups, for instance, is not built from All plus Groups; each keeps its
        /// own field.
        /// </summary>
        public string All { get; set; }

        public string AllDatesAvailable { get; set; }

        public string AllFuture { get; set; }

        public string AllGroups { get; set; }

        public string AllPersons { get; set; }

        public string AllPioneers { get; set; }

        public string AllPublishers { get; set; }

        public string AllSlips { get; set; }

        /// <summary>
        /// The Allow-prefixed entries are strings, not flags. Assigning one changes no permission,
        /// and a null or empty value does not mean that something is disallowed; it is only missing
        /// text.
        /// </summary>
        public string AllowEditAddressNotes { get; set; }

        public string AllowHospitalityRequests { get; set; }

        public string AllowReservations { get; set; }

        public string AllowSelfAssign { get; set; }

        public string AllowSelfAssignTerritories { get; set; }

        public string AllowSelfCompleteTerritories { get; set; }

        public string AllowSubmitAwayPeriods { get; set; }

        public string AllowSubmitLiteratureRequests { get; set; }

        public string AllowSubmitMeetingAttendance { get; set; }

        public string AllowSubmitReports { get; set; }

        public string Alternatively { get; set; }

        public string Amount { get; set; }

        public string And { get; set; }

        public string Announcements { get; set; }

        public string Answered { get; set; }

        public string Any { get; set; }
        /// <summary>
        /// AnyDuty, AnyPart and the earlier AnySchoolPart hold separate values. Assigning AnyPart
        /// leaves AnySchoolPart null if that property was never set.
        /// </summary>
        public string AnyDuty { get; set; }

        public string AnyPart { get; set; }


        public string Apartments { get; set; }

        public string ApartmentsDisplay { get; set; }

        public string ApproveCongregation { get; set; }

        public string ApproveRequest { get; set; }

        /// <summary>
        /// Approved, ApprovedBy, ApprovedRequests and ApprovedSpeakers are independent text
        /// holders. None of them records who approved anything; each returns only the string it was
        /// given.
        /// </summary>
        public string Approved { get; set; }

        public string ApprovedBy { get; set; }

        public string ApprovedRequests { get; set; }

        /// <summary>
        /// App-prefixed entries such as AppVersion and AppRegion hold only assigned text.
        /// AppVersion does not query any version of the running program, so it reads null until a
        /// caller sets it.
        /// </summary>
        public string AppAdministration { get; set; }

        public string AppConnecting { get; set; }

        public string AppDevices { get; set; }

        public string AppSettings { get; set; }

        public string AppLogs { get; set; }

        public string AppPersons { get; set; }

        public string AppPersonsNotConnected { get; set; }

        public string AppPersonsWithOldVersion { get; set; }

        public string AppRegion { get; set; }

        public string Approve { get; set; }

        public string ApprovedSpeakers { get; set; }

        public string AppVersion { get; set; }

        /// <summary>
        /// Area and Areas close the run, and both follow the singular and plural rule above. The
        /// endregion directive after them only groups code for the editor and changes no member.
        /// </summary>
        public string Area { get; set; }

        public string Areas { get; set; }
        #endregion
    }
}
