// The program's enums. Where one enum stood under several names (ProgramStatuses, ProgramStatus, CongregationProgramStatuses,
// DutyAssignedToTypes, CircuitStatus, Genders...) or one member under several spellings, the callers use the one kept here.
namespace JW_Scheduler.UI_Objects.Enums
{
    /// <summary>
    /// The formats take 0 to 6 in this order (DisplayName is 0, LastFirstName is 6). A format kept
    /// as a number keeps its meaning only while new formats are added at the end.
    /// </summary>
    public enum NameFormats
    {
        DisplayName,
        FirstLastName,
        DisplayNameLastFirstName,
        FirstMiddleLastName,
        LastCommaFirstMiddleName,
        LastCommaFirstName,
        LastFirstName
    }

    /// <summary>
    /// PDF is 0, the default of the type, so a ReportFileFormats field that is never set reads as
    /// PDF.
    /// </summary>
    public enum ReportFileFormats
    {
        PDF,
        XPS,
        Image,
        Word
    }

    /// <summary>
    /// None is 0 and so the default. An access level never assigned is None, not Hidden (3).
    /// </summary>
    public enum ViewAccessTypes
    {
        None,
        Edit,
        View,
        Hidden
    }

    /// <summary>
    /// The values run from None 0 to LocalCBS 17 in declaration order, and None is what an unset
    /// field holds.
    /// </summary>
    public enum AssignmentTypes
    {
        None,
        AwayPublicTalk,
        LocalPublicTalk,
        PublicTalk,
        WatchtowerReader,
        Chairman,
        Custom1,
        Custom2,
        CustomFieldService,
        FieldServiceConductor,
        Meeting,
        IncomingTalk,
        AwayOutgoingTalk,
        CLMSchool,
        Hospitality,
        MIDWEEK_MEETING,
        Speaker,
        LocalCBS
    }

    /// <summary>
    /// The members take 0 to 55 in declaration order, with UserTask at 55. Inserting a member
    /// anywhere but the end shifts every later number.
    /// </summary>
    public enum SharedDataTypes
    {
        Congregation,
        FieldServiceMeeting,
        Territory1,
        AssignmentWeekend,
        COVisitActivity,
        Duty,
        Family,
        MeetingAttendanceRecord,
        PublisherReport,
        AssignmentPublicTalk,
        AwayPeriod,
        CLMAssignment,
        CongregationEvent,
        CongregationFieldServiceReport,
        CongregationSchedule,
        CongregationTerritory,
        FieldServiceGroup,
        MaintenanceTask,
        OtherGroup,
        TerritoryAddress1,
        TerritoryAddressApartment1,
        AssignmentFieldService,
        Circuit,
        CongregationAnnouncement,
        CongregationApp,
        CongregationDocument,
        EmailTemplate,
        FieldServiceLocation,
        FieldServiceTemplate,
        LiteratureItem,
        MaintenanceTaskCategory,
        Person,
        PublicSpeaker,
        PublicSpeakerCongregation,
        PublicSpeakerRequest,
        PublicWitnessingLocation,
        PublicWitnessingReservation,
        PublicWitnessingTemplate,
        TerritoryLabel,
        CLMSchedule,
        EmergencyContact,
        LiteratureRequest,
        TaskUser,
        Territory2,
        Territory3,
        TerritoryAddress2,
        TerritoryAddress3,
        TerritoryAddressApartment2,
        TerritoryAddressApartment3,
        TerritoryArea,
        TerritoryAssignment,
        TerritoryCampaign,
        TerritoryCategory,
        WeekendMeetingSchedule,
        LocalNeed,
        UserTask
    }

    /// <summary>
    /// None is 0 and the default, and the rest follow up to StartUp at 33. A status read back from
    /// a number depends on this order.
    /// </summary>
    public enum ProgramStatusTypes
    {
        None,
        Individual,
        CongregationBronze,
        CongregationGold,
        CongregationSilver,
        FreeTrial,
        COVersion,
        Demo,
        Expired,
        Fresh,
        CongregationPremium,
        FirstLogin,
        Inactive,
        Loading,
        NotSubscribedOrRenewed,
        Offline,
        ReadOnlyForInvalidator,
        SignedOut,
        Trial,
        Unauthorized,
        Undefined,
        Unregistered,
        NotLoaded,
        CongregationIDError,
        NoAccess,
        NotConnected,
        PendingRegistration,
        ProgramNotInitialized,
        Registration,
        Unloaded,
        Viewing,
        Processing,
        ViewOnly,
        StartUp
    }

    /// <summary>
    /// Hospitality through WeekendMeeting take 0 to 17. Numbers 18 to 27 have no member, so casting
    /// one of them gives an unnamed value whose ToString is just the digits.
    /// </summary>
    public enum DutyTypes
    {
        Hospitality,
        CleaningType1U1,
        CleaningType1U2,
        CleaningType2U1,
        CleaningType2U2,
        CleaningType3U1,
        CleaningType3U2,
        CleaningType4U1,
        CleaningType4U2,
        GardenCareType1U1,
        GardenCareType1U2,
        GardenCareType2U1,
        GardenCareType2U2,
        MaintenanceTaskU1,
        MaintenanceTaskU2,
        MaintenanceTaskU3,
        MaintenanceTaskU4,
        WeekendMeeting,
        // The sample congregation generator assigns duties by number (28 = Duty1P1 ... 40 = Duty6P1).
        Duty1P1 = 28,
        /// <summary>
        /// Counting on from 28, Duty1P2 is 29. The twenty numbered duty members run 28 to 47,
        /// ending at Duty9P2.
        /// </summary>
        Duty1P2,
        Duty2P1,
        Duty2P2,
        Duty3P1,
        Duty3P2,
        Duty4P1,
        Duty4P2,
        /// <summary>
        /// Only Duty4 has four parts, P1 to P4 (34 to 37), which is why Duty5P1 is 38 and Duty6P1
        /// lands on 40.
        /// </summary>
        Duty4P3,
        Duty4P4,
        Duty5P1,
        Duty5P2,
        Duty6P1,
        Duty6P2,
        Duty7P1,
        Duty7P2,
        Duty8P1,
        Duty8P2,
        Duty9P1,
        Duty9P2
    }

    public enum ScheduleAssignToTypes
    {
        // SelectedAssignToTypeIndex in the garden care and cleaning views: Person, Field service group, Other group.
        // A duty assigned to one brother or publisher is assigned to a Person.
        Person,
        /// <summary>
        /// FieldServiceGroup is 1 and OtherGroup is 2, so an index from those views maps straight
        /// onto the member. NeighborCongregation (3) and Congregation (4) come after the three
        /// entries those views list.
        /// </summary>
        FieldServiceGroup,
        OtherGroup,
        NeighborCongregation,
        Congregation
    }

    /// <summary>
    /// None is 0 and the default, so a person with no set responsibility in a group reads as None.
    /// </summary>
    public enum GroupResponsibilities
    {
        None,
        Overseer,
        Assistant
    }

    /// <summary>
    /// The values run from None 0 to Unknown 21 and follow this declaration order, not the order of
    /// the parts in the meeting. For example, Living2 is 1 and Living1 is 3.
    /// </summary>
    public enum PartTypes
    {
        None,
        Living2,
        CBS,
        Living1,
        CBSReader,
        Apply1,
        Apply2,
        Apply3,
        Apply4,
        Living3,
        Apply1Assistant,
        Apply2Assistant,
        Apply3Assistant,
        Apply4Assistant,
        Chairman,
        AuxiliaryClassroomCounselor,
        BibleReading,
        ClosingPrayer,
        OpeningPrayer,
        SpiritualGems,
        TreasuresTalk,
        Unknown
    }

    public enum EventTypes
    {
        // The Events screen stores these through HelperMethods.IndexToEventType (ProgramUI.EventTypes is in its order).
        // The circuit overseer's visit (the midweek meeting on Tuesday, the service talk, no CBS) is CircuitOverseer.
        None,
        MeetingDayChange,
        Assembly,
        CircuitOverseer,
        Convention,
        /// <summary>
        /// Counting from None 0, CircuitOverseer is 3, Memorial is 5, NoMeeting is 6 and
        /// ServiceOverseerVisit is 8.
        /// </summary>
        Memorial,
        NoMeeting,
        Other,
        ServiceOverseerVisit
    }

    public enum PioneerStatusTypes
    {
        // Not a pioneer (a new Person's PioneerStatus), formerly also named None.
        No,
        RegularPioneer,
        SpecialPioneer,
        AuxiliaryPioneer,
        FieldMissionary,
        /// <summary>
        /// InactivePublisher is 5, and the pioneer kinds take 1 to 4 between No (0) and it.
        /// </summary>
        InactivePublisher
    }

    /// <summary>
    /// Male is 0, the default of the type, so a Gender field that is never assigned reads as Male.
    /// </summary>
    public enum Gender
    {
        Male,
        Female
    }

    /// <summary>
    /// None is 0 and the default. Connected is 1, and PersonNotIdentified, the last member, is 17.
    /// </summary>
    public enum SharingStatusTypes
    {
        None,
        Connected,
        ConnectionError,
        InternetError,
        Syncing,
        Connecting,
        ComputerNotVerified,
        CongregationDeleted,
        CongregationKeyIncorrect,
        CongregationNotExist,
        NotConnected,
        OldVersion,
        PersonNotExist,
        PersonRemotelyDeleteData,
        ServerError,
        VerificationCodeIncorrect,
        Disabled,
        PersonNotIdentified
    }

    public enum TerritoryAddressStatusTypes
    {
        // TerritoryAddress: Status 2 is not at home; 3, 5, 6 and 7 are do-not-call and the custom statuses.
        Available,
        Home,
        NotHome = 2,
        DoNotCall = 3,
        /// <summary>
        /// NewFromPublisher follows DoNotCall 3, so it is implicitly 4. After Custom3 (7),
        /// Completed is 8 and Uncompleted is 9.
        /// </summary>
        NewFromPublisher,
        Custom1 = 5,
        Custom2 = 6,
        Custom3 = 7,
        Completed,
        Uncompleted
    }

    /// <summary>
    /// The 91 members take 0 to 90, with NotSelected at 89 and PersonsNoReport at 90.
    /// S21PublisherCardsForCO is 0 and the default, so an unset report type reads as that report,
    /// not as NotSelected.
    /// </summary>
    public enum ReportTypes
    {
        S21PublisherCardsForCO,
        CleaningSchedule,
        CongregationFieldServiceSummary,
        DutiesSchedule,
        FieldServiceSchedule,
        PublicTalkAssignments,
        PublishersFieldServiceSummary,
        S21PublisherCards,
        TerritoryCards,
        VisitingSpeakerInvitations,
        WeeklyOverview,
        AssignmentSlips,
        ChairmanOutline,
        CircuitOverseerReport,
        GroupFieldServiceReportsCollection,
        LetterWritingMaps,
        LifeAndMinistrySchedule,
        MaintenanceDutiesByPerson,
        MissingReports,
        PhoneWitnessingMaps,
        PublicTalkSchedule,
        PublicWitnessingSchedule,
        S10CongregationAnalysisReport,
        S88MeetingAttendanceRecord,
        SchoolWorksheets,
        TerritoriesAssigned,
        TerritoryAddresses,
        TerritoryAssignmentRecords,
        AllAssignmentsAndDutiesByPerson,
        AppPersons,
        ApprovedAssignmentsAndDutiesByPerson,
        CODetailsHostShepherdingMeals,
        COListScheduledFieldMinistry,
        CircuitOverseerVisitSchedule,
        CongregationResponsibilities,
        CongregationSummary,
        EmergencyContactList,
        EmergencyContactListCondensed,
        FieldServiceGroups,
        GardenCareSchedule,
        GroupFieldServiceSummary,
        JWOrgSummary,
        LiteratureRequests,
        MaintenanceCalendar,
        MaintenanceScheduleMonthly,
        MaintenanceScheduleYearly,
        PersonContactInformation,
        PersonDetailedInformation,
        PersonsSpiritualSummary,
        Pioneers,
        PublicSpeakersAvailability,
        PublicSpeakersExchangeHistory,
        PublicSpeakersExchangeSummary,
        PublicSpeakersList,
        RegularPioneerHours,
        TerritoryCoverage,
        TerritoryNotes,
        UpcomingPublicSpeakers,
        ApprovedCLMAssignmentsByPerson,
        AwayPublicTalksList,
        Baptised1Year,
        CongregationEvents,
        CongregationResponsibilitiesByPerson,
        DutiesUsageHistory,
        LastVisited,
        LiteratureRequestsRecurring,
        LocalNeeds,
        NonSchoolUsageHistory,
        OtherGroups,
        PersonAwayPeriods,
        PersonInformationCheck,
        PersonList,
        PersonsMissingInformation,
        PersonsWithKingdomHallKey,
        PersonsWithPrintedPublications,
        PublicTalkHistory,
        PublicTalkHistoryByPerson,
        PublicWitnessingPublishersReservations,
        SchoolUsageHistory,
        UserAccess,
        WeekendAssignmentsPersonList,
        AddressNotesFromPublishers,
        AvailableTerritories,
        Campaigns,
        CongregationAnnouncements,
        DutiesPersonList,
        FieldServiceAssignmentsPersonList,
        PublicTalkOutlineAvailability,
        PublicWitnessingLocationsUtilization,
        NotSelected,
        PersonsNoReport
    }

    /// <summary>
    /// All is 0 and the default. The data kinds follow up to TerritoryAddress at 18.
    /// </summary>
    public enum AppDataToSendTypes
    {
        All,
        Assignment,
        CLMAssignment,
        CongregationDuty,
        CongregationEvent,
        Duty,
        InformationBoard,
        Congregation,
        FieldServiceSchedule,
        MidweekMeetingScheduleAssignments,
        MidweekMeetingScheduleDuties,
        Person,
        PublicWitnessingReservation,
        PublicWitnessingSchedule,
        Territory,
        WeekendMeetingScheduleAssignments,
        WeekendMeetingScheduleDuties,
        Publishers,
        TerritoryAddress
    }

    public enum TerritoryTypes
    {
        // A territory made without a type is an in-person territory (the former Address / Territory names).
        InPerson,
        /// <summary>
        /// Phone is 1, LetterWriting is 2 and Business is 3.
        /// </summary>
        Phone,
        LetterWriting,
        Business
    }

    /// <summary>
    /// Requested is 0 and the default. PublicSpeakerRequestApprovalStatuses shares names but not
    /// numbers: Cancelled is 2 here and 1 there, and NotRequested is 4 here and 2 there. A value
    /// cast by number from one type to the other therefore changes meaning.
    /// </summary>
    public enum PublicSpeakerRequestStatus
    {
        Requested,
        Approved,
        Cancelled,
        Denied,
        NotRequested
    }

    /// <summary>
    /// None is 0 and the default, and the kinds run up to Congregation at 13.
    /// </summary>
    public enum AppDataToReceiveTypes
    {
        None,
        AwayPeriods,
        EmergencyContacts,
        HospitalityRequest,
        LiteratureRequest,
        NewAddress,
        PersonInformation,
        PublisherReport,
        TerritoryAddressNote,
        TerritoryRequest,
        WeekendMeetingAttendance,
        CompletedTerritory,
        MidweekMeetingAttendance,
        Congregation
    }

    /// <summary>
    /// CongregationView is 0 and the default, and TerritoriesView is 7.
    /// </summary>
    public enum MainViews
    {
        CongregationView,
        ScheduleView,
        MeView,
        AppView,
        HelpView,
        PersonsView,
        PrintingView,
        TerritoriesView
    }

    /// <summary>
    /// Sent is 0 and so the default of the type. A result that is never assigned reads as Sent
    /// unless Error, Unsent or Sending is set.
    /// </summary>
    public enum EmailResultTypes
    {
        Sent,
        Error,
        Unsent,
        Sending
    }

    public enum Privilege
    {
        // PUB is the (baptised) publisher, formerly also named P and BP.
        None,
        /// <summary>
        /// The values are None 0, E 1, MS 2, No 3, UBP 4 and PUB 5. None, not No, is the default.
        /// </summary>
        E,
        MS,
        No,
        UBP,
        PUB
    }

    public enum EmailSpecialFilterTypes
    {
        // EmailViewModel.SetEmailToPersonsFilteredList reads SelectedSpecialEmailFilter by these numbers (0 to 22).
        Everyone = 0,
        EveryoneInReport = 1,
        /// <summary>
        /// After EveryoneInReport 1 the values jump to 10. Numbers 2 to 9, 11, 12, 18 and 22 have
        /// no member, so a filter index holding one of them becomes an unnamed value for which
        /// Enum.IsDefined returns false.
        /// </summary>
        PublicSpeaker = 10,
        PublicSpeakerCongregation = 13,
        PublicTalkCoordinatorsInReport = 14,
        MonthsReportsNotReceived = 15,
        OtherSharedPersonNotConnected = 16,
        AppPersonNotConnected = 17,
        AppPersonOldProgram = 19,
        Elders = 20,
        AppCircuitOverseerNotConnected = 21,
        PersonFieldServiceGroupOverseer = 23
    }

    /// <summary>
    /// Connecting is 0, so a status that is never set reads as Connecting.
    /// </summary>
    public enum PublicSpeakerSharingStatus
    {
        Connecting,
        Connected,
        Error
    }

    /// <summary>
    /// None is 0 and the default, and Overseeing, the last member, is 6.
    /// </summary>
    public enum COVisitActivityTypes
    {
        None,
        Shepherding,
        Meal,
        FieldService,
        Meeting,
        Other,
        Overseeing
    }

    public enum TerritoryAddressTypes
    {
        // TerritoryAddress.HasApartments tests AddressType == 1.
        House,
        Apartment = 1,
        /// <summary>
        /// Business is 2, NoAddress 3, Occupied 4, Other 5 and Street 6. House is 0 and the
        /// default, so an address with no type set reads as a house and fails the HasApartments
        /// test.
        /// </summary>
        Business,
        NoAddress,
        Occupied,
        Other,
        Street
    }

    public enum AppLogCategories
    {
        /// <summary>
        /// AutomaticallyImported is 0 and the default.
        /// </summary>
        AutomaticallyImported,
        Received,
        Sent
    }

    public enum RegistrationKeyTypes
    {
        /// <summary>
        /// None is 0 and the default. The LFM tiers take 1 to 4, the plain tiers 5 to 7, FreeTrial
        /// 8, Individual 9 and Error 10.
        /// </summary>
        None,
        CongregationBronzeLFM,
        CongregationGoldLFM,
        CongregationSilverLFM,
        IndividualLFM,
        CongregationBronze,
        CongregationGold,
        CongregationSilver,
        FreeTrial,
        Individual,
        Error
    }

    public enum AllViews
    {
        /// <summary>
        /// The 47 views take 0 to 46, from AppView to TerritoriesSettingsView, and AppView is the
        /// default.
        /// </summary>
        AppView,
        CongregationCircuitsCongregationsAndSpeakersView,
        CongregationCongregationInformationView,
        CongregationEventsView,
        CongregationFieldServiceReportView,
        CongregationGroupsAndFamilesView,
        CongregationInformationBoardView,
        CongregationLiteratureView,
        CongregationMeetingAttendanceView,
        CongregationPublicSpeakerSharingView,
        CongregationResonsibilitiesView,
        CongregationSharingView,
        EmailView,
        HelpOfferPersonalView,
        HelpRequestPersonalView,
        HelpTestimonialsView,
        HelpVideosView,
        HelpView,
        MeRegistrationView,
        MeSettingsView,
        MeTasksView,
        MeUpdatesView,
        MeView,
        MeViewAlertsView,
        PersonsView,
        PrintingView,
        ScheduleCLMView,
        ScheduleCOView,
        ScheduleCleaningView,
        ScheduleDutiesView,
        ScheduleFieldServiceView,
        ScheduleGardenView,
        ScheduleLocalNeedsView,
        ScheduleMaintenanceView,
        SchedulePublicTalksAwayView,
        SchedulePublicTalksCombinedView,
        SchedulePublicTalksLocalView,
        SchedulePublicWitnessingView,
        ScheduleView,
        BackupRestoreView,
        CongregationView,
        ImportExportView,
        TerritoriesCampaignsView,
        TerritoriesListAndMapView,
        TerritoriesListView,
        TerritoriesMasterMapView,
        TerritoriesSettingsView
    }

    public enum AppStatus
    {
        // A connector that never connected is not connected. Connect's "ENABLED" is Connected, "NOT_ENABLED" is NoData.
        NotConnected,
        Connecting,
        Connected,
        NoData,
        Error,
        CodeIncorrect,
        /// <summary>
        /// AppServerNull is 6, so the statuses run 0 to 6.
        /// </summary>
        AppServerNull
    }

    public enum ApplyPartTypes
    {
        /// <summary>
        /// None is 0 and the default, and NotGiven is 13.
        /// </summary>
        None,
        BibleStudy,
        Discussion,
        ExplainingYourBeliefsDemo,
        ExplainingYourBeliefsTalk,
        FollowingUp,
        InitialCall,
        MakingDisciples,
        ReturnVisit,
        StartingAConversation,
        StudentTalk,
        Talk,
        Video,
        NotGiven
    }

    public enum EmailSendTypes
    {
        /// <summary>
        /// To is 0 and the default, so a recipient whose send type is never set goes in the To
        /// line.
        /// </summary>
        To,
        CC,
        BCC
    }

    public enum GetRegistrationKeyResultTypes
    {
        /// <summary>
        /// Error is 0 and the default of the type, so a result that is never assigned reads as
        /// Error. KeyUpdated is 4.
        /// </summary>
        Error,
        KeyNotFound,
        KeyFound,
        KeySame,
        KeyUpdated
    }

    public enum TerritoryAppDisplayTypes
    {
        /// <summary>
        /// This is the only member, so every value cast from 0 is Congregation.
        /// </summary>
        Congregation
    }

    public enum AppDataLogReceivedTypes
    {
        /// <summary>
        /// Errors is 0 and the default, and Devices is 6.
        /// </summary>
        Errors,
        MeetingAttendance,
        PersonInformation,
        PublisherReports,
        Requests,
        Territory,
        Devices
    }

    public enum AppDataLogAutomaticallyImportedTypes
    {
        /// <summary>
        /// Errors is 0 and the default, and TerritoryAssignments is 4.
        /// </summary>
        Errors,
        MaintenanceTasks,
        PublicWitnessingReservations,
        TerritoryAddresses,
        TerritoryAssignments
    }

    public enum COVisitTimeCategories
    {
        // COVisitSchedulePrinter: the table row is the category + 1, the rows in the order of the day.
        Morning,
        Lunch,
        Afternoon,
        EveningMeal,
        /// <summary>
        /// Evening is 4, so it goes in table row 5.
        /// </summary>
        Evening
    }

    public enum QuickStepOptions
    {
        /// <summary>
        /// The options take 0 to 13 in declaration order. Months is 0 and the default.
        /// </summary>
        Months,
        Weeks,
        AssignmentSlips,
        CLMReminders,
        CleaningGardenCareSchedule,
        DutiesSchedule,
        EmergencyContactListCondensed,
        FieldServiceReportCollection,
        Month,
        Period,
        PublicSpeakerReminder,
        PublicSpeakerReminderSpecificDate,
        PublicTalkReminderConfirmationOrInvitation,
        PublicTalkReminderOrConfirmation
    }

    public enum EmailAssignmentDutiesTypes
    {
        /// <summary>
        /// None is 0 and the default, and Duties is 9.
        /// </summary>
        None,
        All,
        CLMAll,
        CLMNonSchool,
        CLMSchool,
        FieldService,
        LocalPublicTalk,
        Weekend,
        AwayPublicTalk,
        Duties
    }

    public enum TerritoriesListSortBy
    {
        /// <summary>
        /// Area is 0, so it is the sort used when none is set.
        /// </summary>
        Area,
        Assigned,
        AssignedTo,
        Completed
    }

    public enum COVisitMeetingTypes
    {
        // The life and ministry meeting is the MidweekMeeting (COVisitSchedulePrinter).
        EldersAndServants,
        Pioneer,
        WeekendMeeting,
        /// <summary>
        /// MidweekMeeting is 3, after EldersAndServants 0, Pioneer 1 and WeekendMeeting 2.
        /// </summary>
        MidweekMeeting
    }

    public enum InformationBoardTypes
    {
        /// <summary>
        /// DocumentAndLetter is 0 and so the default board type.
        /// </summary>
        DocumentAndLetter,
        DocumentOBSOLETE
    }

    public enum PublicSpeakerRequestApprovalStatuses
    {
        /// <summary>
        /// Confirmed is 0 and the default, Cancelled is 1 and NotRequested is 2.
        /// </summary>
        Confirmed,
        Cancelled,
        NotRequested
    }


    public enum CongregationSharingViews
    {
        /// <summary>
        /// OverviewView is 0 and the default, and VerifyView is 14.
        /// </summary>
        OverviewView,
        ChangeSharingRegionView,
        ConnectView,
        ConnectingView,
        DataRemotelyDeletedView,
        EnableSharingView,
        ErrorView,
        IdentifyView,
        InternetConnectionErrorView,
        OldVersionView,
        SetCongregationPasswordView,
        SharedPersonsView,
        SharingLogsView,
        SharingProblemsView,
        VerifyView
    }

    public enum CircuitSharedTypes
    {
        /// <summary>
        /// Guest is 0 and the default, so a circuit whose share type is never set reads as Guest.
        /// </summary>
        Guest,
        Primary
    }

    public enum MeetingAttendanceTypesWithCombined
    {
        Combined,
        InPerson
    }

    public enum CircuitSharedCongregationStatuses
    {
        /// <summary>
        /// Approved is 0 and the default. Create is 1, NA 2, NotRequested 3, Requested 4, Denied 5
        /// and Guest 6, which differs from the numbers of the same names in
        /// PublicSpeakerRequestStatus.
        /// </summary>
        Approved,
        Create,
        NA,
        NotRequested,
        Requested,
        Denied,
        Guest
    }

    public enum OfferHelpTypes
    {
        /// <summary>
        /// No is 0 and the default.
        /// </summary>
        No,
        Confident,
        Expert
    }

    public enum TerritorySubViews
    {
        TerritoryAddresses,
        TerritoryAssignmentRecords,
        TerritoryInformation,
        TerritoryMap
    }

    public enum TerritoryAssignToTypes
    {
        // SelectedTerritoryAssignToTypeIndex: 0 a publisher, 1 a field service group (as the older TerritoriesViewModel reads it).
        Publisher,
        FieldServiceGroup,
        /// <summary>
        /// NeighborCongregation is 2 here but 3 in ScheduleAssignToTypes, where 2 is OtherGroup.
        /// The two types do not line up by number.
        /// </summary>
        NeighborCongregation
    }

    public enum ReportCategories
    {
        // SaveAndPrintViewModel.SelectedReportCategoryIndex, as MainViewModel's NavigatePrint... set it (9: SetNextCOVisit).
        Persons = 2,
        CLM = 3,
        PublicTalks = 4,
        FieldService = 5,
        Duties = 6,
        Territory = 7,
        CO = 9
    }

    /// <summary>
    /// Declares no members: a value of this type is the default 0 or a number cast to it, and none
    /// of these has a name.
    /// </summary>
    public enum RequestHelpTypes
    {
    }

    public enum SlipOptions
    {
        /// <summary>
        /// All is 0 and the default slip option.
        /// </summary>
        All,
        AssistantOnly,
        NonStudent,
        StudentAndAssistant,
        StudentOnly
    }


    public enum GroupsAndFamiliesViews
    {
        Families,
        FieldServiceGroups,
        OtherGroups
    }

    public enum CongregationFieldServiceReportViews
    {
        /// <summary>
        /// Publishers is 0 and the default, and JWorg is 2.
        /// </summary>
        Publishers,
        Congregation,
        JWorg
    }


    public enum CongregationViews
    {
        Calendar,
        Overview,
        SchedulePublicTalksViews
    }

    public enum Roles
    {
        /// <summary>
        /// AppointedAccess (0) and EveryoneAccess (1) come before the named roles, which run from
        /// AVServant 2 to TerritoryServant 14.
        /// </summary>
        AppointedAccess,
        EveryoneAccess,
        AVServant,
        AttendantsServant,
        CLMO,
        COBE,
        GO,
        KHServant,
        LiteratureServant,
        OtherElder,
        OtherMS,
        PTC,
        Secretary,
        ServiceOverseer,
        TerritoryServant
    }

    public enum TerritoryFilterTypes
    {
        // TerritoriesViewModel.SelectedTerritoryFilterIndex (SetTerritoriesListFiltered): 0 is no filter.
        Type = 1,
        Area = 2,
        AssignedTo = 3,
        /// <summary>
        /// Type 1 to Group 4 equal the filter index itself. Because the index 0 means no filter and
        /// has no name, default(TerritoryFilterTypes) is unnamed.
        /// </summary>
        Group = 4
    }

    public enum DataTypesCanRestore
    {
        /// <summary>
        /// The 36 restorable kinds take 0 to 35, from AssignmentsFieldService to TerritoryLabels.
        /// </summary>
        AssignmentsFieldService,
        AssignmentsPublicTalks,
        AssignmentsWeekend,
        CLMAssignments,
        CircuitOverseerVisitSchedule,
        Circuits,
        CleaningAndGardenCare,
        Congregation,
        CongregationApp,
        CongregationEvents,
        CongregationFieldServiceReportS1,
        CongregationSchedule,
        CongregationTerritory,
        CongregationsAndSpeakers,
        Duties,
        EmailTemplates,
        EmergencyContacts,
        FieldServiceGroups,
        FieldServiceSchedules,
        InformationBoard,
        Literature,
        Maintenance,
        MeetingAttendanceRecords,
        OtherGroups,
        Persons,
        PublicSpeakerRequests,
        PublicWitnessing,
        PublisherReports,
        Tasks,
        Territories,
        TerritoryAddresses,
        TerritoryAreas,
        TerritoryAssignmentRecords,
        TerritoryCampaigns,
        TerritoryCategories,
        TerritoryLabels
    }

    public enum TimeCategories
    {
        /// <summary>
        /// AM is 0 and the default.
        /// </summary>
        AM,
        PM
    }

    public enum HelpTypes
    {
        /// <summary>
        /// Congregation is 0 and the default, and Territories is 14.
        /// </summary>
        Congregation,
        CongregationSharing,
        GettingStarted,
        ImportExport,
        InstallingUpdating,
        Me,
        NWPublisherApp,
        NWPublisherAppSettings,
        Other,
        Persons,
        PrintingEmailing,
        ReportsSchedules,
        Roles,
        Schedule,
        Territories
    }

    public enum PaymentTypes
    {
        /// <summary>
        /// None is 0 and the default. The upgrades sit between the tiers, ending with
        /// IndividualToCongregationSilver at 9.
        /// </summary>
        None,
        CongregationBronze,
        CongregationBronzeToGold,
        CongregationBronzeToSilver,
        CongregationGold,
        CongregationSilver,
        CongregationSilverToGold,
        IndividualToCongregationBronze,
        IndividualToCongregationGold,
        IndividualToCongregationSilver
    }

    public enum KHSDataToImportTypes
    {
        /// <summary>
        /// AwayPeriods is 0 and the default, and Territories is 13.
        /// </summary>
        AwayPeriods,
        CircuitsCongregationsAndSpeakers,
        Congregation,
        CongregationEvents,
        EmergencyContacts,
        FieldServiceGroups,
        MeetingAttendance,
        Persons,
        PublisherReports,
        ScheduleCLM,
        ScheduleCleaning,
        ScheduleDuties,
        SchedulePublicTalks,
        Territories
    }

    public enum Currencies
    {
        /// <summary>
        /// None is 0 and the default, and USD is 5.
        /// </summary>
        None,
        AUD,
        CAD,
        EUR,
        GBP,
        USD
    }

    public enum TerritoryMasterMapPaperSizes
    {
        // In the order of UserInterface.TerritoryMasterMapPaperSizes (smallest first).
        A3,
        A2,
        A1,
        /// <summary>
        /// After A3 0, A2 1 and A1 2 come ANSI_B 3 through ARCH_D 8. An index from that list maps
        /// straight onto these numbers.
        /// </summary>
        ANSI_B,
        ANSI_C,
        ANSI_D,
        ARCH_B,
        ARCH_C,
        ARCH_D
    }

    public enum CategoryTypes
    {
        // E-mail template categories: the folder index in FileReader.LoadDefaultEmailTemplates
        // (Schedules, AssignmentsAndDuties, LifeAndMinistryMeeting, PublicTalks, FieldServiceReports, Territory, Persons, Other).
        // One enum for the category (formerly also EmailMessageTypes and EmailTemplateCategories; SchedulerSchedule is Meetings).
        Meetings = 0,
        AfterUpdatingTheMaintenancePage = 1,
        /// <summary>
        /// Numbers 2 and 5 have no member, so the LifeAndMinistryMeeting and Territory folders have
        /// no name here. Persons (6) and AccountLinking (7) stand for the Persons and Other
        /// folders.
        /// </summary>
        PublicTalks = 3,
        PublisherReporting = 4,
        Persons = 6,
        AccountLinking = 7
    }

    public enum AppViews
    {
        /// <summary>
        /// ConnectToNWPublisherAppView is 0 and the default, and WaitingToConnectView is 7.
        /// </summary>
        ConnectToNWPublisherAppView,
        ConnectingView,
        EnableAppView,
        ErrorView,
        InternetConnectionErrorView,
        MainView,
        NoDataView,
        WaitingToConnectView
    }

    public enum TipTypes
    {
        /// <summary>
        /// None is 0 and the default, and Percent20 is 3.
        /// </summary>
        None,
        Other,
        Percent10,
        Percent20
    }

    public enum AppPublisherInformationViewOptions
    {
        /// <summary>
        /// This is the only member, 0.
        /// </summary>
        Hidden
    }

    public enum PersonsViews
    {
        Assign,
        Emergency,
        Information,
        PublisherRecord,
        Spiritual
    }

    public enum GardenCareAssignByPeriods
    {
        // CongregationSchedule.GardenCareAssignByPeriod: 0 by week, 1 by month (printers, app objects, sample congregation).
        Week,
        /// <summary>
        /// Month is 1, the same number as AssignByPeriod.endOfTheMonth, so both enums read the same
        /// stored value.
        /// </summary>
        Month
    }

    public enum DataImportTypes
    {
        All,
        Persons,
        PublisherReports
    }

    public enum GridRowTypes
    {
        Goals,
        Highlights,
        Label,
        LastWeekAssigned,
        TimeButtons
    }

    public enum PaymentMethods
    {
        None,
        DinersOther,
        GooglePay,
        Mastercard,
        Visa
    }

    public enum PurchaseTypes
    {
        /// <summary>
        /// Unlike PaymentTypes, this enum has no None, so CongregationBronze at 0 is what an unset
        /// purchase type reads as.
        /// </summary>
        CongregationBronze,
        CongregationGold,
        CongregationSilver,
        Individual
    }

    public enum HourglassDataToImportTypes
    {
        All,
        Persons,
        Territories
    }

    public enum AccountLinkingOptions
    {
        // E-mail template numbers start at 1.
        AppInvitationToLinkAccountEmail = 1,
        AppInvitationWithOldProgramEmail,
        /// <summary>
        /// OtherInvitationToLinkAccountEmail is 3.
        /// </summary>
        OtherInvitationToLinkAccountEmail
    }

    public enum CLMRecentFilterTypes
    {
        /// <summary>
        /// AnyExcludingAssistant is 0 and the default filter.
        /// </summary>
        AnyExcludingAssistant,
        AnyIncludingAssistant,
        Part
    }

    public enum DutyCategories
    {
        /// <summary>
        /// Cleaning is 0 and the default, and Standard is 4.
        /// </summary>
        Cleaning,
        Garden,
        Hospitality,
        Maintenance,
        Standard
    }

    public enum EmailToPersonsFilterTypes
    {
        // ResetEmailToFilters sets 0 (everyone); the quick steps to all elders set 8.
        Everyone,
        AppointedBrothers_SP,
        Congregation,
        WhereMissingInformationOrEmergencyContacts,
        /// <summary>
        /// Values 4 to 7 have no member, so filter indexes between
        /// WhereMissingInformationOrEmergencyContacts (3) and Elders (8) become unnamed values.
        /// </summary>
        Elders = 8
    }

    public enum PersonTypes
    {
        // E-mail template numbers (start at 1) in the Persons category.
        Subtype1 = 1,
        Subtype2 = 2,
        /// <summary>
        /// Template 3 has no member, so Subtype2 (2) is followed directly by Subtype4 (4).
        /// </summary>
        Subtype4 = 4,
        Subtype5 = 5,
        Subtype6 = 6
    }

    public enum TerritoriesMainViews
    {
        TerritoriesCampaigns,
        TerritoriesList,
        TerritoriesListAndMap,
        TerritoriesMasterMap,
        TerritoriesSettings
    }

    public enum CalendarAwayPeriodsToShowTypes
    {
        All,
        AllPioneers,
        AppointedBrothers,
        MinisterialServants
    }

    public enum ComparisonPeriodTypes
    {
        /// <summary>
        /// ThreeMonths is 0, SixMonths 1 and TwelveMonths 2. The numbers are positions, not month
        /// counts.
        /// </summary>
        ThreeMonths,
        SixMonths,
        TwelveMonths
    }

    public enum ContextType
    {
        Monthly,
        SummaryReport
    }

    public enum MeetingTypes
    {
        // E-mail template numbers (start at 1) in the Schedules category.
        Subtype1 = 1,
        Subtype2
    }


    public enum PublicWitnessingViews
    {
        Carts,
        Schedule
    }

    public enum PublisherReportingTypes
    {
        // E-mail template numbers (start at 1) in the FieldServiceReports category.
        Subtype1 = 1,
        Subtype2,
        Subtype3
    }


    public enum AllowSelfAssignTerritoriesOptions
    {
        None
    }

    public enum LiteratureViews
    {
        LiteratureItems,
        LiteratureRequests
    }

    public enum LivingTypes
    {
        // CLMSchedule.Living1Type..Living3Type: 1 is the local needs part.
        MyTurn,
        LocalNeeds
    }

    public enum TasksViews
    {
        AutomaticTasksView,
        UserTasksView
    }


    /// <summary>
    /// Declares no members, like RequestHelpTypes, so its only values are the default 0 or numbers
    /// cast to it.
    /// </summary>
    public enum AppDataActions
    {
    }

    public enum AppDataTypes
    {
    }

    public enum CircuitsLocationsAreasTypes
    {
    }

    public enum CleaningAssignByOptions
    {
        // CongregationSchedule.CleaningAssignBy: 0 by week (from the Monday), 1 by meeting.
        Week,
        /// <summary>
        /// Meeting is 1. Week at 0 is the same number as DutyAssignByPeriods.Week and
        /// GardenCareAssignByPeriods.Week.
        /// </summary>
        Meeting
    }

    public enum CustomTaskTypes
    {
    }

    public enum LiteratureRequestStatus
    {
        // A new request has Status 0; LiteratureViewModel reads 3 as delivered and 4 as cancelled.
        Submitted,
        /// <summary>
        /// Ordered is 1. Numbers 2, 3 and 4 have no member here, so the delivered and cancelled
        /// statuses exist only as numbers.
        /// </summary>
        Ordered
    }

    /// <summary>
    /// Has no members, so the default 0 and any cast number stay unnamed.
    /// </summary>
    public enum PaperOrientations
    {
    }

    public enum PublishingStatus
    {
        Yes
    }

    public enum ScheduleAssignByPeriod
    {
        WeekToDate
    }

    public enum TerritoryMasterMapQualityTypes
    {
        /// <summary>
        /// StandardQuality is 0 and the default, and HighQuality is 1.
        /// </summary>
        StandardQuality,
        HighQuality
    }

    public enum AssignBy
    {
        Weekday
    }

    public enum AssignByPeriod
    {
        // CongregationSchedule.GardenCareAssignByPeriod: 1 is by month.
        endOfTheMonth = 1
    }

    public enum DutyAssignByPeriods
    {
        Week
    }


    public enum EmailToAssignFilterTypes
    {
        Person_TO
    }

    public enum PhoneType
    {
        Home
    }

    public enum PioneerStatus
    {
        /// <summary>
        /// No is 0, as PioneerStatusTypes.No is, so a 0 stored through either type reads as not a
        /// pioneer.
        /// </summary>
        No
    }

    public enum ScheduleAssignByDuration
    {
        /// <summary>
        /// Monthly is 1, so the default 0 has no name.
        /// </summary>
        Monthly = 1
    }

    public enum ScheduleEmailTemplateOptions
    {
        // E-mail template number in the Schedules category, after MeetingTypes' 1 and 2.
        SendReminderForPublicSpeakerAndHospitality = 3
    }

    public enum Schools
    {
        None
    }

    public enum SharedDataActions
    {
    }

    /// <summary>
    /// The underlying type is int, which allows the negative value. The default 0 has no member.
    /// </summary>
    public enum TaskUserAssignedByType
    {
        // UserTask.IsMyLocalTask tests AssignedByPersonID == -4.
        LocalServer = -4
    }


    public enum TerritoryAddressStatuses
    {
        // No status the program sets (TerritoryAddressStatusTypes are 0 and up): the addresses left out for it are none.
        DeadOrGone = -1
    }

    public enum UnavailablePeriodType
    {
        /// <summary>
        /// This is the only member, 0, and so the default.
        /// </summary>
        Unavailable
    }
}
